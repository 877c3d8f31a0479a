/*
 * Plays the named audio clip when triggered to start and stops it on stop.
 */
using UnityEngine;

public class TriggerableAudio : Triggerable {

    public string Audio;

    public override void OnStart()
    {
        AudioController.Play(Audio);
    }

    public override void OnStop()
    {
        AudioController.Stop(Audio);
    }
}
