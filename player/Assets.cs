// The player's shared assets in their plainest form: silent sounds and the audio data objects the
// scenes hand to the scripts.
using UnityEngine;

public static class Assets
{
    public static GlobalAudioDataObject globalAudio;

    public static void Register()
    {
        globalAudio = ScriptableObject.CreateInstance<GlobalAudioDataObject>();
        globalAudio.name = "GlobalAudioData";
        globalAudio.music = Make.Clip("music", 60f);
        globalAudio.levelWinSound = Make.Clip("levelWin");
        globalAudio.levelFailSound = Make.Clip("levelFail");
    }
}
