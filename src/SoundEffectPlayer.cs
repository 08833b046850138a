using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace MaskGame
{
    /// <summary>
    /// Collects the sound effects asked for during a frame and plays each once per frame, at the
    /// loudest volume asked, scaled by the user's effects volume.
    /// </summary>
    public static class SoundEffectPlayer
    {
        static Dictionary<SoundEffect, (float volume, float pitch, float pan)> Requests = new Dictionary<SoundEffect, (float, float, float)>();

        public static void Play(SoundEffect effect, float volume = 1f, float pitch = 0f, float pan = 0f)
        {
            if (!Requests.TryGetValue(effect, out var request) || request.volume < volume)
            {
                Requests[effect] = (volume, pitch, pan);
            }
        }

        public static void Update()
        {
            foreach (var request in Requests)
            {
                float volume = Math.Clamp(request.Value.volume * Save.Instance.SEVolume, 0f, 1f);
                request.Key.Play(volume, Math.Clamp(request.Value.pitch, -1f, 1f), Math.Clamp(request.Value.pan, -1f, 1f));
            }
            Requests.Clear();
        }
    }
}
