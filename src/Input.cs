/*
 * Turns touches into left and right controls. The screen is mapped to 1280x720 and split down the
 * middle, and each half acts as one button. All state is static and carries over between calls, so
 * Update must run once per frame. Held-frame counters and previous-frame flags drive two
 * behaviours: holding a side moves that way after a delay, while a short tap followed by a quick
 * re-press counts as a double tap that moves at once. Nothing is processed while a menu is open or
 * has just closed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
namespace MaskGame
{
    public static class Input
    {
        /// <summary>
        /// To720 divides by ScreenSize, so this must be set before any touch is mapped. While it is
        /// still zero the mapped positions are infinite or NaN.
        /// </summary>
        public static void ReadScreenSize(Vector2 ScreenSize)
        { Input.ScreenSize = ScreenSize; }
        public static bool right;
        public static bool left;
        public static bool previous_right;
        public static bool previous_left;
        public static bool move_right;
        public static bool move_left;
        public static bool holdboth;

        public static bool right_double_tap_waiting;
        public static bool left_double_tap_waiting;
        public static bool double_tap_waiting;
        public static bool double_tap_right;
        public static bool double_tap_left;
        public static bool double_tap;

        public static bool special_double_tap_waiting_allowed;
        public static bool ignore_left_fordoubletap;
        public static bool ignore_right_fordoubletap;
        public static bool previous_ignore_left_fordoubletap;
        public static bool previous_ignore_right_fordoubletap;

        public static int direction;
        public static int movement_direction;
        public static int previous_movement_direction;
        public static int instant_direction;
        public static int instant_control_direction;

        public static int rightframes;
        public static int leftframes;
        public static int right_double_tap_frames;
        public static int left_double_tap_frames;
        public static int double_tap_waiting_frames;

        public static int special_double_tap_right;
        public static int special_double_tap_left;

        public static Vector2 ScreenSize;

        public static void Update(TouchCollection touchCollection)
        {
            // Both the current and the previous menu state must be closed, so the first frame
            // after a menu closes is skipped too. All flags keep the values they had before.
            if (Menu.State == Menu.MenuState.closed && Menu.PreviousState == Menu.MenuState.closed)
            {
                right = false;
                left = false;
                move_right = false;
                move_left = false;
                previous_movement_direction = movement_direction;
                previous_ignore_left_fordoubletap = ignore_left_fordoubletap;
                previous_ignore_right_fordoubletap = ignore_right_fordoubletap;
                for (int i = 0; i < touchCollection.Count; i++)
                {
                    Vector2 Position720 = To720(touchCollection[i].Position);

                    // A touch exactly at x=640 counts for neither side, and only Pressed or Moved
                    // touches count.
                    if (Position720.X > 1280 / 2)
                    {
                        if (touchCollection[i].State == TouchLocationState.Pressed || touchCollection[i].State == TouchLocationState.Moved)
                        {
                            right = true;
                        }
                    }
                    if (Position720.X < 1280 / 2)
                    {
                        if (touchCollection[i].State == TouchLocationState.Pressed || touchCollection[i].State == TouchLocationState.Moved)
                        {
                            left = true;
                        }
                    }
                }
                // Holding both sides marks each one as ignored for double taps until that side is
                // released. This keeps the release after a two-side hold from opening a double-tap
                // window.
                if (left && right)
                {
                    holdboth = true;
                    ignore_left_fordoubletap = true;
                    ignore_right_fordoubletap = true;
                }
                else
                {
                    holdboth = false;
                    if (ignore_right_fordoubletap == true && right == false)
                    {
                        ignore_right_fordoubletap = false;
                    }
                    if (ignore_left_fordoubletap == true && left == false)
                    {
                        ignore_left_fordoubletap = false;
                    }
                }

                // rightframes still holds the count from earlier frames here, since it is updated
                // further down. On the first held frame it reads 0, so holding moves on the ninth
                // straight frame, and only if the other side is up.
                if (right == false) { move_right = false; }
                else { move_right = rightframes > 7 && left == false; }

                if (left == false) { move_left = false; }
                else { move_left = leftframes > 7 && right == false; } 


                // double_tap_right is true for a single frame at most.
                if (double_tap_right == true)
                {
                    double_tap_right = false;
                }
                // A release opens the double-tap window only if the press lasted fewer than 10
                // frames and was not part of a two-side hold. rightframes still holds the held
                // count at this point.
                if (previous_right == true && previous_ignore_right_fordoubletap==false && right == false && rightframes < 10)
                {
                    right_double_tap_waiting = true;
                }

                if (double_tap_left == true)
                {
                    double_tap_left = false;
                }

                if (previous_left == true && previous_ignore_left_fordoubletap == false && left == false && leftframes < 10)
                {
                    left_double_tap_waiting = true;
                }


                // The counter goes from 1 on the release frame to 13 twelve frames later. The next
                // frame closes the window, but the press check below still runs on that frame. A
                // re-press on any of the 13 frames after the release therefore counts.
                if (right_double_tap_waiting == true)
                {
                    if (right_double_tap_frames < 13)
                    {
                        right_double_tap_frames += 1;
                    }
                    else
                    {
                        right_double_tap_waiting = false;
                        right_double_tap_frames = 0;
                    }
                    // A re-press inside the window moves at once, with no hold delay, and raises
                    // double_tap_right for this frame.
                    if (right == true)
                    {
                        move_right = true;
                        double_tap_right = true;
                        right_double_tap_waiting = false;
                        right_double_tap_frames = 0;
                    }
                }
                if (left_double_tap_waiting == true)
                {
                    if (left_double_tap_frames < 13)
                    {
                        left_double_tap_frames += 1;
                    }
                    else
                    {
                        left_double_tap_waiting = false;
                        left_double_tap_frames = 0;
                    }
                    if (left == true)
                    {
                        move_left = true;
                        double_tap_left = true;
                        left_double_tap_waiting = false;
                        left_double_tap_frames = 0;
                    }
                }


                // These values are non-zero only on the frame a press uses them up.
                special_double_tap_right = 0;
                special_double_tap_left = 0;
                // double_tap_waiting here is last frame's value, because it is recomputed only
                // after this block.
                if (double_tap_waiting_frames > 0 || double_tap_waiting == true)
                {
                    if (special_double_tap_waiting_allowed == true)
                    {
                        // While allowed, the wait count rises by one per frame. The first side
                        // pressed that is not ignored receives it; for example, a press on the
                        // third counting frame sets 3. The count and the flag are then cleared.
                        double_tap_waiting_frames += 1;
                        if (right == true && ignore_right_fordoubletap == false){
                            special_double_tap_right = double_tap_waiting_frames;
                            special_double_tap_waiting_allowed = false;
                            double_tap_waiting_frames = 0;
                        }
                        else if (left == true && ignore_left_fordoubletap == false)
                        {
                            special_double_tap_left = double_tap_waiting_frames;
                            special_double_tap_waiting_allowed = false;
                            double_tap_waiting_frames = 0;
                        }
                    }
                    
                }
                double_tap_waiting = right_double_tap_waiting || left_double_tap_waiting;
                double_tap = double_tap_right || double_tap_left;
                // The counters are updated after the move and double-tap checks, so those checks
                // saw only the frames held before this one.
                if (left) { leftframes += 1; }
                else { leftframes = 0; }
                if (right) { rightframes += 1; }
                else { rightframes = 0; }
                // direction keeps the last side moved and never returns to 0, unlike
                // movement_direction. If both move flags are set, left wins.
                if (move_right) { direction = 1; movement_direction = 1; }
                if (move_left) { direction = -1; movement_direction = -1; }
                if (move_right == false && move_left == false) { movement_direction = 0; }
                // instant_direction starts at 0, takes the first side touched, then keeps its last
                // value and flips only when the opposite side is touched, so it never reads 0 once
                // set.
                if (instant_direction==1) { if (left) { instant_direction = -1; } }
                else { if (right) { instant_direction = 1; } else if (left) { instant_direction = -1; } }
                // This is 0 when neither side or both sides are held.
                instant_control_direction = 0;
                if (left && right == false) { instant_control_direction = -1; }
                if (left == false && right) { instant_control_direction = 1; }

                previous_right = right;
                previous_left = left;
            }

        }
        /// <summary>
        /// On a 1920x1080 screen, a touch at (960, 540) maps to (640, 360).
        /// </summary>
        public static Vector2 To720(Vector2 InputPosition)
        { return new Vector2(InputPosition.X * 1280 / ScreenSize.X, InputPosition.Y * 720 / ScreenSize.Y); }
    }
}
