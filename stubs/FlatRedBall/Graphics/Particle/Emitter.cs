// Stands in for the FlatRedBall engine: particle emitters (fading sprites left where the emitter stands).
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall.Graphics.Particle
{
    public class Emitter : PositionedObject
    {
        public string Name;
        public Texture2D Texture;
        public EmissionSettings EmissionSettings = new EmissionSettings();
        public float SecondFrequency = 0.1f;

        private double lastEmission = double.MinValue;

        public Emitter Clone()
        {
            Emitter clone = (Emitter)MemberwiseClone();
            clone.EmissionSettings = (EmissionSettings)EmissionSettings.Clone();
            return clone;
        }

        // emits one particle once SecondFrequency seconds have passed since the last one
        public void TimedEmit()
        {
            if (TimeManager.CurrentTime - lastEmission < SecondFrequency)
            {
                return;
            }
            lastEmission = TimeManager.CurrentTime;
            ForceUpdateDependencies();

            // Each emission makes one motionless particle whose colour operation is always
            // Modulate in this stub; FlatRedBall's emitter emits NumberPerEmission particles with
            // the velocities and colour operation set in its emission settings.
            Sprite particle = new Sprite();
            particle.Texture = Texture;
            particle.Position = Position;
            particle.RotationZ = RotationZ;
            particle.ScaleX = EmissionSettings.ScaleX;
            particle.ScaleY = EmissionSettings.ScaleY;
            particle.Alpha = EmissionSettings.Alpha;
            particle.AlphaRate = EmissionSettings.AlphaRate;
            particle.Red = EmissionSettings.Red;
            particle.Green = EmissionSettings.Green;
            particle.Blue = EmissionSettings.Blue;
            particle.ColorOperation = ColorOperation.Modulate;
            SpriteManager.AddParticle(particle);
        }
    }

    public class EmissionSettings
    {
        public float Alpha = 1;
        public float AlphaRate = -1;
        public float Red = 1;
        public float Green = 1;
        public float Blue = 1;
        public float ScaleX = 4;
        public float ScaleY = 4;

        internal object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class EmitterList : List<Emitter>
    {
        public Emitter FindByName(string name)
        {
            return Find(emitter => emitter.Name == name);
        }
    }
}
