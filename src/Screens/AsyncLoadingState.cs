/*
 * Stages of an asynchronous load, declared in order: not yet started, the LoadingScreen stage, and
 * done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Particle;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Input;

using StickyBump.GameObjects;

namespace StickyBump.Screens
{
    public enum AsyncLoadingState { NotStarted, LoadingScreen, Done }
}
