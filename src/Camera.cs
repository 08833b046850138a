/*
 * Static camera shared by the whole game and advanced once per frame from the player and world. It
 * gathers camera anchors from the previous, current and next rooms and picks the pair around the
 * player's look-ahead X. The target sits on the straight line between them, or blends toward the
 * player in free-cam rooms. Margin offsets, double-tap nudges and shake are then added, zoom
 * follows input, and the real center eases 20% of the way to the target each frame. Reset snaps
 * onto the player and Shake sets the shake vector.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaskGame
{
    static public class Camera
    {
        static public Vector2 TopLeftCameraPosition;
        static public Vector2 CenterPositionDestination;
        static public float RegularZoom = 1.3f;
        static public float Zoom = RegularZoom;
        static public Vector2 RoomRail;
        static public Vector2 CenterPosition = new Vector2(0, 0);
        static public Vector2 CameraOffset = new Vector2(0, 0);
        /// <summary>
        /// Decays by 10% per frame in Update, so a (0, 10) shake becomes 9, then 8.1.
        /// </summary>
        static public Vector2 ScreenShake = new Vector2(0, 0);
        static public Vector2 TopLeftRailCameraPosition;
        static public Vector2 AnchorA;
        static public Vector2 AnchorB;
        static float Top;
        static float Bottom;
        static float move_right_count = 0;
        static float move_left_count = 0;
        /// <summary>
        /// Horizontal look-ahead added to the player's X, kept between about -50 and 100.
        /// </summary>
        static float ForwardScroll;
        static int LeftFrames = 0;

        static public void Update(Player player, World world)
        {
            ScreenShake *= 0.9f;

            // While the player is dead only the shake decays; position and zoom stay frozen.
            if (!player.death)
            {
                CameraOffset = new Vector2();

                // The list needs at least two anchors in total, since the pair below reads indexes
                // i and i + 1.
                var AnchorList = new List<Vector2>();

                if (player.ObjectRoom.PreviousRoom != null)
                {
                    AnchorList.AddRange(player.ObjectRoom.PreviousRoom.CameraAnchors);
                }

                AnchorList.AddRange(player.ObjectRoom.CameraAnchors);

                if (player.ObjectRoom.NextRoom != null)
                {
                    AnchorList.AddRange(player.ObjectRoom.NextRoom.CameraAnchors);
                }

                int i = 0;
                // Finds the anchor pair around the look-ahead X. Past the last anchor the last pair
                // is kept.
                while (i < AnchorList.Count - 2 && !(player.FeetPosition.X + ForwardScroll >= AnchorList[i].X && player.FeetPosition.X + ForwardScroll <= AnchorList[i + 1].X))
                {
                    i++;
                }

                AnchorA = AnchorList[i];
                AnchorB = AnchorList[i + 1];

                RoomRail = AnchorB - AnchorA;

                // RoomRail.Y becomes the rail's slope dy/dx, which needs the two anchors at
                // different X. For example, A = (0, 100) and B = (400, 300) give a slope of 0.5.
                RoomRail.Y = RoomRail.Y / RoomRail.X;

                // LeftFrames counts consecutive frames facing left. The look-ahead swings left
                // only after more than 80 of them, so brief turns do not move the camera.
                if(player.PlayerDirection == -1 )
                {
                    LeftFrames++;
                }
                else
                {
                    LeftFrames = 0;
                }

                if (player.PlayerDirection == 1 && ForwardScroll < 100)
                {
                    // The step shrinks as the look-ahead grows: 10 at 0 and about 6.7 at 50. From
                    // 95, one step lands just over 100.
                    ForwardScroll += (10 / (1f + 0.01f * Math.Abs(ForwardScroll)));
                }
                if (player.PlayerDirection == -1 && ForwardScroll > -50 && LeftFrames > 80)
                {
                    ForwardScroll -= (10 / (1f + 0.01f * Math.Abs(ForwardScroll)));
                }

                if(player.CurrentForm == Player.PlayerForm.dead || player.CurrentForm == Player.PlayerForm.unhabited)
                {
                    CameraOffset = new Vector2(0, 0);
                    ForwardScroll = 0;

                }

                // Uses TopLeftRailCameraPosition from the previous frame, since it is recomputed
                // further down. At zoom 1.3 the band between Top and Bottom is about 346 px tall.
                Top = TopLeftRailCameraPosition.Y + 50;
                Bottom = Top + 450 / Zoom;

                // Vertical visualization control
                if (player.FeetPosition.Y - player.HurtboxSize.Y < Top)
                {
                    // When the top of the player's hurtbox rises above Top, the view shifts up by
                    // the overshoot. Feet below Bottom shift it down by theirs.
                    CameraOffset.Y += player.FeetPosition.Y - player.HurtboxSize.Y - Top;
                }

                if (player.FeetPosition.Y > Bottom)
                {
                    CameraOffset.Y += player.FeetPosition.Y - Bottom;

                }

                // A constant upward bias of 200/(2 x Zoom), about 77 px at zoom 1.3.
                CameraOffset.Y += -200 * (1f / (2 * Zoom));

                // Other camera stuff

                if (player.CurrentForm == Player.PlayerForm.human && Input.double_tap_waiting_frames > 0)
                    CameraOffset.X += 1.5f * Input.double_tap_waiting_frames * player.PlayerDirection;

                // In rail mode the target Y lies on the anchor line at the look-ahead X. With A =
                // (0, 100), slope 0.5 and look-ahead X 200, the target Y is 200.
                if (!player.ObjectRoom.AllowFreeCam)
                {
                    CenterPositionDestination = new Vector2(player.FeetPosition.X + ForwardScroll, AnchorA.Y + RoomRail.Y * (player.FeetPosition.X + ForwardScroll - AnchorA.X));
                }

                else
                {
                    var dist = Math.Min((player.FeetPosition - AnchorA).Length(), (player.FeetPosition - AnchorB).Length());

                    if (dist > 400)
                    {
                        CenterPositionDestination = new Vector2(player.FeetPosition.X + ForwardScroll, player.FeetPosition.Y);
                    }
                    else
                    {
                        // f equals dist/400. At 100 px from the nearest anchor f is 0.25, so the
                        // target Y is 25% rail and 75% player feet.
                        var f = 1f - (400-dist) / 400;

                        CenterPositionDestination = new Vector2(player.FeetPosition.X + ForwardScroll, f * (AnchorA.Y + RoomRail.Y * (player.FeetPosition.X + ForwardScroll - AnchorA.X)) + (1-f)*player.FeetPosition.Y);
                    }
                }

                if (world.is_tutorial)
                {
                    CenterPositionDestination = player.FeetPosition;
                }

                // The rail top-left is taken before offsets and shake, from half a 1280x720 screen
                // scaled by 1/Zoom. At zoom 1.3 that half is about (492, 277).
                TopLeftRailCameraPosition = CenterPositionDestination - 1 / Zoom * .5f * new Vector2(1280, 720);
                CenterPositionDestination += CameraOffset;
                CenterPositionDestination += ScreenShake;


                // Zoom management
                if (Menu.State == Menu.MenuState.closed)
                {
                    // Holding both on the ground zooms in by 0.01/Zoom per frame, and a pending
                    // double tap by half that. Otherwise zoom eases back by 5% per frame, or 20%
                    // while a menu is open. It never ends below RegularZoom.
                    if (Input.holdboth && player.IsOnGround(world) && !player.transition)
                    {
                        Zoom += 0.01f / Zoom;
                    }
                    else if (Input.double_tap_waiting_frames > 0 && player.IsOnGround(world) && !player.transition)
                    {
                        Zoom += 0.005f / Zoom;
                    }
                    else if (Zoom > RegularZoom)
                    {
                        Zoom -= 0.05f * Zoom;
                    }
                }
                else if (Zoom > RegularZoom)
                {
                    Zoom -= 0.2f * Zoom;
                }



                if (Zoom < RegularZoom)
                {
                    Zoom = RegularZoom;
                }


                // Camera position calculation
                CenterPosition = 0.1f * (8 * CenterPosition + 2 * CenterPositionDestination);

                // CenterPosition has just moved 20% of the way to the target (0.8 old + 0.2
                // target), so a 100 px gap shrinks to 80, then 64. The top-left follows from it at
                // the current zoom.
                TopLeftCameraPosition = CenterPosition - 1 / Zoom * .5f * new Vector2(1280, 720);
            }
        }

        static public void Reset(Player player)
        {
            // Snaps the center 30 px above the feet and clears the offset; look-ahead and zoom are
            // left as they are.
            CenterPosition = new Vector2(player.FeetPosition.X, player.FeetPosition.Y - 30f);
            CameraOffset = new Vector2(0, 0);
        }

        static public void Shake(Vector2 ShakeDirection)
        {
            // Replaces any shake still running instead of adding to it.
            ScreenShake = ShakeDirection;
        }
    }
}
