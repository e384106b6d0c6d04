using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math;
using FlatRedBall.IO;
using FlatRedBall.Instructions;
using FlatRedBall.Audio;
using FlatRedBall.Gui;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Input;

using StickyBump.GameObjects;

namespace StickyBump.Screens
{
    public enum AsyncLoadingState { NotStarted, LoadingScreen, Done }
}
