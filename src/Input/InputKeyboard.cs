/*
 * Turns four configurable keys into a direction vector that a car controller reads as a steering
 * angle and a speed. Update must run once per frame before GetAngle, GetSpeed or
 * GetNormalizedSpeed, which only read the stored vector. The vector is one of nine values: zero, a
 * unit vector along an axis, or a diagonal normalized to unit length.
 */
using System;

using Microsoft.Xna.Framework;
using FlatRedBall.Input;

namespace StickyBump.Input
{
    /// <summary>
    /// Provides input from the keyboard.
    /// </summary>
    public class InputKeyboard : IInput
    {
        /// <summary>
        /// The keys are set once in the constructor and never change.
        /// </summary>
        private Microsoft.Xna.Framework.Input.Keys keyUp;
        private Microsoft.Xna.Framework.Input.Keys keyDown;
        private Microsoft.Xna.Framework.Input.Keys keyRight;
        private Microsoft.Xna.Framework.Input.Keys keyLeft;

        /*----------variables--------------*/
        Vector2 speed;

        /*----------constructors--------------*/
        /// <summary>
        /// Konstruktör for klassen InputKeyboard.
        /// </summary>
        public InputKeyboard(Microsoft.Xna.Framework.Input.Keys keyUp, Microsoft.Xna.Framework.Input.Keys keyDown, Microsoft.Xna.Framework.Input.Keys keyRight, Microsoft.Xna.Framework.Input.Keys keyLeft)
        {
            this.keyUp = keyUp;
            this.keyDown = keyDown;
            this.keyRight = keyRight;
            this.keyLeft = keyLeft;
            speed = Vector2.Zero;
        }

        /*----------methods--------------*/
        /// <summary>
        /// Uppdaterar hastigheten
        /// </summary>
        public void Update()
        {
            float x = 0.0f;
            float y = 0.0f;

            // The XOR makes two opposite keys held together cancel to 0 on that axis, so only a
            // single key on an axis counts.
            if (InputManager.Keyboard.KeyDown(keyRight) ^ InputManager.Keyboard.KeyDown(keyLeft))
                if (InputManager.Keyboard.KeyDown(keyRight)) x = 1; //Right
                else x = -1; //Left

            if (InputManager.Keyboard.KeyDown(keyUp) ^ InputManager.Keyboard.KeyDown(keyDown))
                if (InputManager.Keyboard.KeyDown(keyUp)) y = 1; //Up
                else y = -1; //Down



            speed = new Vector2(x, y);

            // A diagonal such as (1, 1) has length about 1.414 and becomes about (0.707, 0.707),
            // so GetSpeed returns 1, up to rounding, whenever any key counts.
            if (speed.Length() > 1)
                speed = speed / speed.Length();
        }

        /// <summary>
        /// Ger vinkeln baserat på input och bilens rotation
        /// </summary>
        /// <param name="carRotation">Bilens rotation</param>
        /// <returns>Vinkeln svängningshjulen ska stå i</returns>
        public float GetAngle(float carRotation)
        {
            // With no input, the angle is a quarter turn from the car's rotation. Every other
            // branch returns a fixed angle that ignores carRotation: right 0, up π/2, left π, down
            // 3π/2, and the diagonals halfway between, so left plus down gives 5π/4.
            if(speed.Length() == 0) return carRotation + (float)Math.PI/2;
            
            if(speed.X == 0)
            {

                if (speed.Y == 0) 
                    return 0f;
                if (speed.Y < 0) 
                    return (float)Math.PI * 3.0f/2.0f; 
                else 
                    return (float)Math.PI/2f;               
            }
            
            if(speed.X < 0)
            {
                
                if(speed.Y == 0) 
                    return (float)Math.PI;
                if(speed.Y < 0) 
                    return (float)Math.PI * 5.0f/4.0f;
                else 
                    return (float)Math.PI * 3.0f/4.0f;               
                
            }

            if (speed.Y == 0) 
                return 0f;
            if (speed.Y < 0)
                return  (float)Math.PI * 7.0f / 4.0f;
            else 
                return (float)Math.PI /4.0f;              
            
        }

        /// <summary>
        /// Ger längden på hastigheten
        /// </summary>
        /// <returns>Längden på hastigheten</returns>
        public float GetSpeed()
        {
            return speed.Length();
        }

        /// <summary>
        /// Ger hastigheten. Är begränsad av 1.
        /// </summary>
        /// <returns>Hastigheten</returns>
        public Vector2 GetNormalizedSpeed()
        {
            return speed;
        }


    }
}
