using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MaskGame
{
    /// <summary>
    /// A picture, or an animation cut from a sprite sheet. Frames are read in rows of
    /// Texture.Width / frameWidth, left to right then top to bottom, as Player.DrawBody reads them.
    /// World draws go through the camera; Screen draws are in the 1280x720 screen space.
    /// </summary>
    public class Sprite
    {
        public Texture2D Texture;
        public int frameWidth;
        public int frameHeight;
        public int totalFrames = 1;
        public int frameIndex;
        public int timeBetweenFrames;
        // Milliseconds since the animation was last reset; it counts for still pictures too.
        public float time;
        public bool isAnimated;
        public bool loopAnimation;
        // True once every frame has shown at least once; a looping animation stays over.
        public bool isOver;
        // The frame just entered on the last UpdateFrame, or -1 when the frame did not change.
        public int frame_event = -1;
        public float scale = 1f;
        public float opacity = 1f;
        // 1 draws the picture as it is, -1 mirrors it.
        public int direction = 1;
        public float angle;
        public List<Vector2> MaskRelativePosition;

        bool reverse;
        int frameStep = 1;
        int startFrame;
        // Top-left corner of the first frame in the texture.
        Point origin;

        public Sprite(Texture2D texture, float scale = 1f, int frames = 1)
        {
            Texture = texture;
            this.scale = scale;
            totalFrames = frames;
            frameWidth = texture.Width / frames;
            frameHeight = texture.Height;
        }

        /// <summary>
        /// A still cut of the texture; positions past its edges wrap, as the world's tiled floors do.
        /// </summary>
        public Sprite(Texture2D texture, Rectangle cut)
        {
            Texture = texture;
            origin = new Point(cut.X % texture.Width, cut.Y % texture.Height);
            frameWidth = cut.Width;
            frameHeight = cut.Height;
        }

        public Sprite(int frames, int frameWidth, int frameHeight, int msBetweenFrames, Texture2D texture, float scale = 1f, bool loop = true, bool reverse = false, int frameStep = 1, int startFrame = 0)
        {
            Texture = texture;
            totalFrames = frames;
            this.frameWidth = frameWidth;
            this.frameHeight = frameHeight;
            timeBetweenFrames = msBetweenFrames;
            this.scale = scale;
            isAnimated = true;
            loopAnimation = loop;
            this.reverse = reverse;
            this.frameStep = frameStep;
            this.startFrame = startFrame;
            ResetAnimation();
        }

        /// <summary>
        /// A copy with its own animation state, so objects sharing a picture animate apart.
        /// </summary>
        public Sprite(Sprite sprite)
        {
            Texture = sprite.Texture;
            frameWidth = sprite.frameWidth;
            frameHeight = sprite.frameHeight;
            totalFrames = sprite.totalFrames;
            timeBetweenFrames = sprite.timeBetweenFrames;
            isAnimated = sprite.isAnimated;
            loopAnimation = sprite.loopAnimation;
            scale = sprite.scale;
            opacity = sprite.opacity;
            direction = sprite.direction;
            angle = sprite.angle;
            MaskRelativePosition = sprite.MaskRelativePosition;
            reverse = sprite.reverse;
            frameStep = sprite.frameStep;
            startFrame = sprite.startFrame;
            origin = sprite.origin;
            ResetAnimation();
        }

        public void ResetAnimation()
        {
            time = 0;
            isOver = false;
            frame_event = -1;
            frameIndex = FrameAt(0);
        }

        public void UpdateFrame(GameTime gameTime)
        {
            time += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            frame_event = -1;
            if (!isAnimated)
            {
                isOver = true;
                return;
            }
            int step = (int)(time / timeBetweenFrames);
            isOver = startFrame + step * frameStep >= totalFrames;
            int frame = FrameAt(step);
            if (frame != frameIndex)
            {
                frameIndex = frame;
                frame_event = frame;
            }
        }

        int FrameAt(int step)
        {
            int frame = startFrame + step * frameStep;
            frame = loopAnimation ? frame % totalFrames : Math.Min(frame, totalFrames - 1);
            return reverse ? totalFrames - 1 - frame : frame;
        }

        Rectangle FrameRectangle()
        {
            int perRow = Math.Max(1, Texture.Width / frameWidth);
            return new Rectangle(origin.X + frameIndex % perRow * frameWidth, origin.Y + frameIndex / perRow * frameHeight, frameWidth, frameHeight);
        }

        void Draw(SpriteBatch spriteBatch, Vector2 position, Vector2 drawOrigin, float drawScale, float extraAngle, float extraOpacity)
        {
            SpriteEffects effects = direction == -1 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            spriteBatch.Draw(Texture, position, FrameRectangle(), Color.White * (opacity * extraOpacity), angle + extraAngle, drawOrigin, drawScale, effects, 0f);
        }

        static Vector2 ToScreen(Vector2 worldPosition)
        {
            return (worldPosition - Camera.TopLeftCameraPosition) * Camera.Zoom;
        }

        /// <summary>
        /// Draws in the world with the bottom centre of the frame on FeetPosition, turning about it.
        /// </summary>
        public void DrawFromFeet(SpriteBatch spriteBatch, Vector2 FeetPosition, float angle = 0f, float opacity = 1f)
        {
            Draw(spriteBatch, ToScreen(FeetPosition), new Vector2(frameWidth / 2f, frameHeight), scale * Camera.Zoom, angle, opacity);
        }

        public void TopLeftDraw(SpriteBatch spriteBatch, Vector2 TopLeftPosition, float opacity = 1f)
        {
            Draw(spriteBatch, ToScreen(TopLeftPosition), Vector2.Zero, scale * Camera.Zoom, 0f, opacity);
        }

        public void ScreenDraw(SpriteBatch spriteBatch, Vector2 TopLeftPosition)
        {
            Draw(spriteBatch, TopLeftPosition, Vector2.Zero, scale, 0f, 1f);
        }

        public void ScreenCenterDraw(SpriteBatch spriteBatch, Vector2 CenterPosition)
        {
            Draw(spriteBatch, CenterPosition, new Vector2(frameWidth / 2f, frameHeight / 2f), scale, 0f, 1f);
        }
    }
}
