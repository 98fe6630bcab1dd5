/*
 * Plays the door and hydraulics sounds by their Master Audio sound names.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    public void PlayDoorSound() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("Door");
    }

    public void PlayHydraulicsSound() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("Hydraulics");
    }
}
