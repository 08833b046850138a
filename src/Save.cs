/*
 * Keeps one shared Save holding settings, scores and per-mask unlock flags, and moves it to and
 * from save.txt in the user's personal folder with BinaryFormatter. GetSave loads the file into
 * Instance, pads the mask list, and resets scores for any version other than 2. If the file is
 * missing or cannot be read, GetSave falls back to GetNewSave. GetNewSave, GetCheatSave and
 * GetCheatSaveRecover each replace Instance with preset values, and only GetNewSave writes it back
 * at once through SaveGame.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace MaskGame
{
    /// <summary>
    /// BinaryFormatter rejects types without this attribute; every instance field below is written
    /// and restored, while static members such as Instance and path are not.
    /// </summary>
    [Serializable()]

    //This Class handles the saving and loading of the game
    public class Save
    {
        public bool ShowFPS;
        public bool EnableVibrations;
        public bool CheatSave;

        public float SEVolume;
        public float MusicVolume;
        public float SaveVersion;

        public int HighScore;
        public int unlocked_tutorial;
        public int tutorials_done;
        public int HighPacificScore;
        public int HighNeutralScore;

        /// <summary>
        /// One flag per mask ID. GetSave pads a loaded list with false up to Mask.masks_number, so
        /// entries absent from an older file read as locked.
        /// </summary>
        public List<bool> MasksUnlock;

        public static string path;
        /// <summary>
        /// The single save that every static method reads or replaces; it stays null until GetSave
        /// or one of the Get*Save methods runs.
        /// </summary>
        public static Save Instance;

        public Save()//Create a new save
        {
        }

        public static void GetSave()//Load the save from file. Create a new one if it fails
        {

            string savePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "save.txt");
            if (File.Exists(savePath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                try
                {

                    using (Stream stream = File.Open(savePath, FileMode.Open))
                    {

                        Instance = (Save)formatter.Deserialize(stream);

                    }
                    // Example: a file holding 15 flags while Mask.masks_number is 17 gets two
                    // false entries appended, so indexing by mask ID stays in range.
                    while(Instance.MasksUnlock.Count < Mask.masks_number)
                    {
                        Instance.MasksUnlock.Add(false);
                    }
                }
                catch
                {

                    // Any exception here, including one from a null MasksUnlock in the loop above,
                    // drops the loaded data and starts a fresh save that is written to the same
                    // file.
                    GetNewSave();
                }
            }
            else
            {
                GetNewSave();
            }
            // A fresh save is already version 2, so only loaded files reach this; tutorial and
            // mask progress survive, and nothing is written until SaveGame runs.
            if(Instance.SaveVersion != 2) //Older save version: reset the scores
            {
                Instance.HighPacificScore = 0;
                Instance.HighNeutralScore = 0;
                Instance.SaveVersion = 2;
                Instance.HighScore= 0;
            }

        }
        /// <summary>
        /// Sets default settings and unlocks only mask 0, needing Mask.masks_number of at least 1
        /// for that index. Then it saves at once. Unassigned fields such as tutorials_done and
        /// HighPacificScore keep their default zero.
        /// </summary>
        public static void GetNewSave()//Reset the save
        {

            Console.WriteLine("Creating new save");
            Instance = new Save();
            Instance.ShowFPS = false;
            Instance.EnableVibrations = true;
            Instance.SEVolume = 0.8f;
            Instance.MusicVolume = 1f;
            Instance.HighScore = 0;
            Instance.unlocked_tutorial = 1;
            Instance.SaveVersion = 2;
            Instance.MasksUnlock = new List<bool>();
            for (int i = 0; i < Mask.masks_number; i++)
            {
                Instance.MasksUnlock.Add(false);

            }
            Instance.MasksUnlock[0] = true;
            SaveGame();
        }
        /// <summary>
        /// Unlocks every mask and sets HighScore to 3 but never calls SaveGame, so the file changes
        /// only if something saves later.
        /// </summary>
        public static void GetCheatSave()//Cheat mode
        {
            Instance = new Save();
            Instance.ShowFPS = false;
            Instance.EnableVibrations = true;
            Instance.SEVolume = 0.8f;
            Instance.MusicVolume = 1f;
            Instance.HighScore = 3;
            Instance.unlocked_tutorial = 1;
            Instance.SaveVersion = 2;
            Instance.MasksUnlock = new List<bool>();
            for (int i = 0; i < Mask.masks_number; i++)
            {
                Instance.MasksUnlock.Add(true);

            }
        }

        /// <summary>
        /// Starts from a fixed list of 15 flags and pads it with false up to Mask.masks_number; a
        /// smaller count leaves the list at 15. Like GetCheatSave, it does not write the file.
        /// </summary>
        public static void GetCheatSaveRecover()//Fixed recovery save
        {
            Instance = new Save();
            Instance.ShowFPS = false;
            Instance.EnableVibrations = true;
            Instance.SEVolume = 0.8f;
            Instance.MusicVolume = 1f;
            Instance.HighScore = 62;
            Instance.unlocked_tutorial = 3;
            Instance.SaveVersion = 2;
            Instance.MasksUnlock = new List<bool>() { true, true,true, true, true, true, true, true, false, true, false, false, false, true, true};
            for (int i = Instance.MasksUnlock.Count; i < Mask.masks_number; i++)
            {
                Instance.MasksUnlock.Add(false);

            }
        }

        public static void SaveGame()//Save the game to file
        {
            var savePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "save.txt");
            Console.WriteLine(savePath);
            Stream stream = File.OpenWrite(savePath);
            BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(stream, Instance);
            Console.WriteLine(stream);
            stream.Flush();
            stream.Close();
            stream.Dispose();
        }
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {

            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(stream, objectToWrite);
            }
        }

        public static T ReadFromBinaryFile<T>(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                var binaryFormatter = new BinaryFormatter();
                return (T)binaryFormatter.Deserialize(stream);
            }
        }

        public async Task SaveCountAsync(int count)
        {
            string countPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "count.txt");
            using (StreamWriter writer = File.CreateText(countPath))
            {
                await writer.WriteLineAsync(count.ToString());
            }
        }

        public async Task<int> ReadCountAsync()
        {
            string countPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "count.txt");
            if (countPath == null || !File.Exists(countPath))
                return 0;

            int count = 0;
            using (StreamReader reader = new StreamReader(countPath, true))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (int.TryParse(line, out int value))
                        count = value;
                }
            }

            return count;
        }
    }
}
