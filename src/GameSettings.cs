/*
 * Keeps the sound, music, sensitivity, steering and graphics settings through one lazily created
 * instance. Getters read PlayerPrefs with a fallback for unset keys. Setters write through
 * SetFloat or SetInt, which then call Changed.
 */
using UnityEngine;

/// <summary>
/// Player settings kept in PlayerPrefs. Every change raises OnGameSettingsChanged.
/// </summary>
public class GameSettings {

    public delegate void GameSettingsChanged();
    public static event GameSettingsChanged OnGameSettingsChanged;

    private static GameSettings _instance;

    public static GameSettings GetInstance() {
        if (_instance == null) {
            _instance = new GameSettings();
        }
        return _instance;
    }

    /// <summary>
    /// Unset keys give defaults: sound and music 1, sensitivity 0.5, steering 0 and graphics
    /// quality 1.
    /// </summary>
    public float GetSoundValue() { return PlayerPrefs.GetFloat("sound", 1); }
    public float GetMusicValue() { return PlayerPrefs.GetFloat("music", 1); }
    public float GetSensitvityValue() { return PlayerPrefs.GetFloat("sensitivity", 0.5f); }
    public int GetSteeringValue() { return PlayerPrefs.GetInt("steering", 0); }
    public int GetGraphicsQuality() { return PlayerPrefs.GetInt("graphicsQuality", 1); }

    public void SetSoundValue(float value) { SetFloat("sound", value); }
    public void SetMusicValue(float value) { SetFloat("music", value); }
    public void SetSensitvityValue(float value) { SetFloat("sensitivity", value); }
    public void SetSteeringValue(int value) { SetInt("steering", value); }
    public void SetGraphicsQuality(int value) { SetInt("graphicsQuality", value); }

    private void SetFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value);
        // The event fires after the write, so handlers read the new value. It fires on every call,
        // even when the value is unchanged.
        Changed();
    }

    private void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
        Changed();
    }

    private void Changed() {
        // A null event means nobody has subscribed.
        if (OnGameSettingsChanged != null) {
            OnGameSettingsChanged();
        }
    }
}
