// Stand-in for the audio toolkit's AudioController: there is no sound device here, so the id goes
// to the log.
using UnityEngine;

public static class AudioController
{
    public static void Play(string audioID)
    {
        Debug.Log("Audio: " + audioID);
    }
}
