/*
 * Grants in-game credits for real time passed, kept across sessions as a UTC timestamp string in
 * PlayerPrefs. Update calls checkIncome every checkEveryXSeconds of play time. Each check adds
 * creditsXHour per whole hour, up to maxCreditsXTime, to
 * GameManager.Instance.infoUsuario.monetizacion.actuales and carries the leftover minutes forward.
 */
using UnityEngine;
using System.Text;
using System;
using System.Security.Cryptography;
using System.Globalization;

public class Monetizer : MonoBehaviour
{
    public int cheaterLevel;
    public float maxCreditsXTime = 200f;
    public float creditsXHour = 10f;
    public int checkEveryXSeconds = 2;
    private float nextCheck;
    private System.DateTime lastCheck;

    void Start()
    {

    }

    void Update()
    {
        if (Time.time > nextCheck)
        {
            // nextCheck starts at zero, so the first frame checks at once; stepping it by the
            // interval rather than from Time.time keeps a fixed schedule.
            nextCheck += checkEveryXSeconds;
            checkIncome();
        }
    }

    void checkIncome()
    {
        System.DateTime current = System.DateTime.UtcNow;
        if (PlayerPrefs.GetString("firstRun", "Yes").Equals("Yes"))
        {
            lastCheck = current;
            PlayerPrefs.SetString("lastCheckPref", lastCheck.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture));
            PlayerPrefs.SetString("lastCheckPref", lastCheck.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture));
            PlayerPrefs.SetString("firstRun", "Nope");
        }
        else
            lastCheck = DateTime.ParseExact(PlayerPrefs.GetString("lastCheckPref"), "MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
        // Whole minutes since the stored time, truncated; a negative value means the clock now
        // reads earlier than the saved time, which zeroes the credits, raises cheaterLevel and
        // returns without touching the timestamp.
        int dif = (int)current.Subtract(lastCheck).TotalMinutes;
        int hours = dif / 60;
        float remain = 0f;
        if (dif < 0)
        {
            GameManager.Instance.infoUsuario.monetizacion.actuales = 0;
            cheaterLevel++;
            if (cheaterLevel > 2)
            {
            }
            return;
        }

        // Under 60 minutes nothing is saved, so minutes keep accumulating against the old
        // timestamp. Example: 150 minutes gives 2 hours with 30 left over, so the timestamp
        // becomes now minus 30 minutes and 2 × 10 = 20 credits are added; 20 or more hours hits
        // the 200 cap.
        if (hours >= 1)
        {
            remain = dif - (hours * 60);
            lastCheck = current;
            lastCheck = lastCheck.AddMinutes(-remain);

            // The grant is capped at maxCreditsXTime.
            if (hours * creditsXHour >= maxCreditsXTime)
            {
                GameManager.Instance.infoUsuario.monetizacion.actuales += (int)maxCreditsXTime;
            }
            else
            {
                GameManager.Instance.infoUsuario.monetizacion.actuales += (int)(hours * creditsXHour);

            }
            PlayerPrefs.SetString("lastCheckPref", lastCheck.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture));
        }
    }
}
