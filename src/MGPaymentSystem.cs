/*
 * Created on the first getInstance call, not found in a scene; addCoins reads the slot's balance,
 * adds to it, writes it back and only then notifies OnCoinChange listeners.
 */
using UnityEngine;

/// <summary>
/// The coin wallet of the current save slot, kept in PlayerPrefs.
/// </summary>
public class MGPaymentSystem {

    public delegate void CoinChange();
    public static event CoinChange OnCoinChange;

    private static MGPaymentSystem _instance;

    public Store store;
    public int slotNum = 1;

    public static MGPaymentSystem getInstance() {
        if (_instance == null) {
            _instance = new MGPaymentSystem();
        }
        return _instance;
    }

    /// <summary>
    /// Slot 1 gives "coins_1"; an unset key reads as 0.
    /// </summary>
    public static string CoinsKey(int slot) {
        return "coins_" + slot;
    }

    public int getCoins() {
        return PlayerPrefs.GetInt(CoinsKey(slotNum));
    }

    public void addCoins(int coins) {
        PlayerPrefs.SetInt(CoinsKey(slotNum), getCoins() + coins);
        if (OnCoinChange != null) {
            OnCoinChange();
        }
    }
}
