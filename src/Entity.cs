/*
 * Defines the base for every object in the game world. It holds a position, the owning World and a
 * delete flag, and it requires update, draw and type-name members. It gives no-op or false
 * defaults for the collision, control, enemy and bounding-box hooks that subclasses override.
 */
using System;
using Microsoft.Xna.Framework;

namespace HotPotato
{
    abstract class Entity
    {
        public Vector2 Position;
        protected World mWorld;
        /// <summary>
        /// When this is set, an owner such as QUARIZASplashScreen.Update calls Destroyed and drops
        /// the entity after that frame's Update.
        /// </summary>
        protected bool mMarkForDelete;

        public abstract void Update(float elapsedTime);
        public abstract void Draw(GfxMan gfxMan);

        public abstract String GetEntityType();

        public enum CollisionType 
        {
            UserShot,
            Shield,
            Enemy,
        };

        public Entity(World world) 
        {
            mWorld = world;
            Position = new Vector2();
        }

        public bool MarkForDelete
        {
            get { return mMarkForDelete; }
            set { mMarkForDelete = value; }
        }

        public virtual bool IsExempt()
        {
            return false;
        }

        public virtual bool OnCollision(Entity entity, Vector2 position, CollisionType type) { return false; }

        public virtual void UpdateControl(JoyPadState padState, float elaspedTime) { }

        public virtual bool IsDestructableEnemy() { return false; }

        public virtual void Destroyed() { }

        public virtual BoundingBox GetBoundingBox()
        {
            return new BoundingBox();
        }
    };
}
