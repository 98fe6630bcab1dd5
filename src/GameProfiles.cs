/*
 * Makes three profile slots numbered 1 to 3, each starting at truck 1 and level 1. Each slot takes
 * its coins from PlayerPrefs under the key MGPaymentSystem.CoinsKey gives for its number.
 */
using UnityEngine;

/// <summary>
/// The save slots, one profile each.
/// </summary>
public class GameProfiles {

    public class GameProfile {
        public int profileNumber;
        public int coins;
        public int currentTruck = 1;
        public int cameraView;
        public int level = 1;

        public GameProfile(int number) {
            profileNumber = number;
            coins = PlayerPrefs.GetInt(MGPaymentSystem.CoinsKey(number));
        }

        public int GetLevel() {
            return level;
        }
    }

    public const int SLOTS = 3;

    public GameProfile[] profiles = new GameProfile[SLOTS];

    public GameProfiles() {
        for (int i = 0; i < SLOTS; i++) {
            // profiles[i] holds slot i + 1, so profiles[0] is slot 1.
            profiles[i] = new GameProfile(i + 1);
        }
    }
}
