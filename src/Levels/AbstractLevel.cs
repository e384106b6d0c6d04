using Microsoft.Xna.Framework;

namespace StickyBump.Levels
{
    /// <summary>
    /// Contains all the data for a given SpawnPoint.
    /// </summary>
    public struct SpawnPoint
    {
        /// <summary>
        /// Position where player spawn
        /// </summary>
        public Vector2 position;
        /// <summary>
        /// Rotation of player
        /// </summary>
        public float rotation;

        /// <summary>
        /// Constructor for SpawnPoint. 
        /// </summary>
        /// <param name="position">Position</param>
        /// <param name="rotation">Rotation</param>
        public SpawnPoint(Vector2 position, float rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    /// <summary>
    /// Base for levels. Subclasses build the level and supply a spawn point for each player number.
    /// The controller is fixed at construction.
    /// </summary>
    public abstract class AbstractLevel
    {
        public Controllers.LevelController LevelController_
        {
            get;
            private set;
        }
        public AbstractLevel(Controllers.LevelController levelController)
        {
            LevelController_ = levelController;
        }

        /// <summary>
        /// Skapar nivån med all nödvändig information
        /// </summary>
        public abstract void BuildLevel();

        public abstract SpawnPoint GetSpawnPoint(int playerNumber);
    }
}
