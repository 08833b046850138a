/*
 * Holds the game's interface strings and sprites for one language, chosen by Game_Language when
 * InitDicts builds the lookup tables. Translate and TranslateSprite are plain dictionary lookups,
 * so InitDicts must run first, or Dic and SpriteDic are still null. Keys are short codes or French
 * labels; the labels map to themselves in French and to English text otherwise.
 */
using System;
using System.Collections.Generic;

namespace MaskGame
{
   public static class Translator
    {

        /// <summary>
        /// Only the exact string "français" selects French; any other value, null included, falls
        /// to the English default branch.
        /// </summary>
        public static string Game_Language;
        /// <summary>
        /// Maps each key to its displayed text and is replaced wholesale on each InitDicts call.
        /// </summary>
        public static Dictionary<string, string> Dic;
        /// <summary>
        /// Both branches build this empty, so with only this code every TranslateSprite call raises
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, Sprite> SpriteDic;

        /// <summary>
        /// Indexer lookup: Translate("new_tuto") returns "Nouveau tutoriel débloqué" in French and
        /// "New tutorial unlocked" otherwise. A key absent from Dic raises KeyNotFoundException
        /// rather than returning the key or a fallback.
        /// </summary>
        public static string Translate(string key)
        {
                return Dic[key];
        }

        /// <summary>
        /// Follows the same lookup rule as Translate, but over SpriteDic.
        /// </summary>
        public static Sprite TranslateSprite(string key)
        {
            return SpriteDic[key];
        }

        /// <summary>
        /// Rebuilds both tables from scratch, so calling it again after changing Game_Language
        /// switches the language. Code that still holds the old dictionaries keeps the old text.
        /// </summary>
        public static void InitDicts()
        {
            switch (Game_Language)
            {
                // French strings; the \n sequences make SpriteBatch.DrawString break the longer
                // hints over several lines.
                case "français":
                    // Both branches must define the same keys, because a key missing in one
                    // language only fails when it is looked up while that language is active.
                    Dic = new Dictionary<string, string>
                    {
                        {"S_press_right", "Laissez appuyé à droite de l'écran \n pour avancer à droite " },
                        {"S_press_left", "Laissez appuyé à gauche de l'écran \n pour avancer à gauche "},
                        {"S_charge_jump", "Appuyez à gauche et à droite en même \n temps pour charger un saut"},
                        {"S_air_control", "Contrôlez-vous dans les airs en \n laissant appuyé une direction"},
                        {"S_double_tap", "Appuyez rapidement deux fois d'un côté \n pour attaquer de ce côté " },
                        {"S_attack_move", "Attaquer vous permet aussi de vous \n déplacer au dessus d'obstacles"},
                        {"S_attack_air", "Vous pouvez attaquer dans \n les airs après un saut"},
                        {"H_move", "Laissez appuyé d'un côté de \n l'écran pour vous y diriger"},
                        {"H_charge_jump","Appuyez sur les deux côtés en \n même temps pour charger un saut"},
                        {"H_double_tap", "Appuyez deux fois d'un \n côté de l'écran pour frapper"},
                        {"H_wait_attack","Attendez entre les deux appuis pour \n augmenter la force du coup"},
                        {"H_special_cross", "Donnez un coup pour traverser : \n - appuyez rapidement une première fois \n - puis une deuxième fois au bout de quelques secondes"},
                        {"H_air_attack","Juste après un saut, tapez rapidement deux fois \n pour attaquer vers le bas"},
                        {"B_attack", "Double-tapez d'un côté \n pour frapper"},
                        {"B_jump", "Pour sauter verticalement, laissez \n appuyé les deux côtés et \n relâchez les en même temps"},
                        {"B_land", "Vous faites des dégats sur \n les côtés à l'atterissage"},
                        {"B_charge_attack","Chargez un saut et relâchez une seul \n des côtés pour effectuer une roulade"},
                        {"B_bounce","Laissez appuyé dans la direction du \n mouvement pour rebondir"},
                        {"B_auto_attack","En roulade, vous frappez \n automatiquement les ennemis"},
                        { "Score : ", "Score : " },
                        { "Meilleur score : ", "Meilleur score : " },
                        { "Meilleur score neutre : ", "Meilleur score neutre : " },
                        { "Meilleur score pacifique : ", "Meilleur score pacifique : " },
                        {"highscore", "Record battu !" },
                        { "new_tuto", "Nouveau tutoriel débloqué" },
                        { "new_mask", "Nouveau masque découvert" },
                        { "tap_screen", "Appuyez sur l'écran" },
                        { "the end","How are you still here? There's nothing past that point." },
                        { "Pacifique", "Pacifique" },
                        { "Neutre", "Neutre" }
                    };

                    SpriteDic = new Dictionary<string, Sprite>
                    {
                    };

                    break;

                // English text for the same keys, used for every Game_Language value other than
                // "français".
                default:
                    // Keys stay as the French labels, so "Meilleur score : " maps to "Best score :
                    // ". "the end" is identical in both languages.
                    Dic = new Dictionary<string, string>
                    {
                        {"S_press_right", "Press and hold on the right \n to move right " },
                        {"S_press_left", "Press and hold on the left \n to move left "},
                        {"S_charge_jump", "Hold both left and right \n to charge a jump"},
                        {"S_air_control", "Hold a direction \n to move in the air"},
                        {"S_double_tap", "Double tap on a side \n to attack " },
                        {"S_attack_move", "Punching allows you to \n skip obstacles"},
                        {"S_attack_air", "You can also punch in the air \n after a jump"},
                        {"H_move","Press and hold on a side of the screen \n to move in this direction"},
                        {"H_charge_jump","Hold both left and right \n to charge a jump"},
                        {"H_double_tap", "Double tap on a side \n to hit"},
                        {"H_wait_attack","Wait between two tap \n to increase the strength of a punch"},
                        {"H_special_cross", "Use a big punch to cross the gap : \n - tap quickly one time, \n - then wait a few seconds before tapping again"},
                        {"H_air_attack","Right after a jump, double tap quickly \n to attack downwards"},
                        {"B_attack", "Double tap on a side \n to punch"},
                        {"B_jump", "To jump vertically, hold both sides, \n then release them at the same time"},
                        {"B_land", "You make some damage on your side \n when landing"},
                        {"B_charge_attack","Charge a jump then release \n one side only to roll"},
                        {"B_bounce","Hold the direction of the \n movement to bounce"},
                        {"B_auto_attack","When rolling, you automatically \n hit enemies"},
                        { "Score : ", "Score : " },
                        { "Meilleur score : ", "Best score : " },
                        { "Meilleur score neutre : ", "Best neutral score : " },
                        { "Meilleur score pacifique : ", "Best pacific score : " },
                        { "highscore", "Highscore!" },
                        { "new_tuto", "New tutorial unlocked" },
                        { "new_mask", "New mask discovered" },
                        { "tap_screen","Tap the screen" },
                        { "the end","How are you still here? There's nothing past that point." },
                        { "Pacifique","Pacifist" },
                        { "Neutre","Neutral" }
                    };

                    SpriteDic = new Dictionary<string, Sprite>
                    {
                    };
                
                
                    break;
            }
        }



    }
}
