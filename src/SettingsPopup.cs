/*
 * Mirrors the GameSettings singleton in a popup: OnEnable loads the stored sound, music and
 * sensitivity values into the sliders and shows the steering mode, and each handler writes its
 * changed value back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SettingsPopup : MonoBehaviour
{
    public UnityEngine.UI.Slider soundSlider;
    public UnityEngine.UI.Slider musicSlider;
    public UnityEngine.UI.Slider sensitivitySlider;
    public UnityEngine.UI.Text steering;
    public List<string> steeringName;

    public void SoundChanged()
    {
        GameSettings.GetInstance().SetSoundValue(soundSlider.value);
    }

    public void MusicChanged()
    {

        GameSettings.GetInstance().SetMusicValue(musicSlider.value);
    }

    public void SensitivityChanged()
    {
        GameSettings.GetInstance().SetSensitvityValue(sensitivitySlider.value);
    }

    /// <summary>
    /// Adds the step to the stored steering index and wraps it around the steeringName list, e.g.
    /// with three names, index 2 plus 1 becomes 0 and index 0 minus 1 becomes 2.
    /// </summary>
    public void SteeringChanged(int value)
    {
        int steeringVal = GameSettings.GetInstance().GetSteeringValue();
        steeringVal = steeringVal + value;
        if (steeringVal < 0)
        {
            steeringVal = steeringName.Count - 1;
        }
       else if (steeringName.Count == steeringVal)
        {
            steeringVal = 0;
        }
       // The label is optional; its text is the localized term for the upper-cased steering name.
       if(steering)
            steering.text = I2.Loc.LocalizationManager.GetTermTranslation(steeringName[steeringVal].ToUpper());
        GameSettings.GetInstance().SetSteeringValue(steeringVal);
    }


    public void OnEnable()
    {
        Debug.Log("#############################    in Setting");
        soundSlider.value       = GameSettings.GetInstance().GetSoundValue();
        musicSlider.value       = GameSettings.GetInstance().GetMusicValue();
        sensitivitySlider.value = GameSettings.GetInstance().GetSensitvityValue();


        if (steering)
        {
            // A stored index past the list's end is reset to 0 so the lookup below stays in range.
            if(GameSettings.GetInstance().GetSteeringValue() >= steeringName.Count)
            {
                GameSettings.GetInstance().SetSteeringValue(0);
            }

            steering.text = I2.Loc.LocalizationManager.GetTermTranslation(steeringName[GameSettings.GetInstance().GetSteeringValue()].ToUpper());
        }
    }
}
