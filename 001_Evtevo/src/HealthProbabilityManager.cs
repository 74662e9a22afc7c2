/*
 * Picks how many health pickups drop from the player's health fraction: the minimum and maximum
 * counts are each interpolated from a low-health value to a high-health value, and a random count
 * between them is rounded.
 */
using UnityEngine;

public class HealthProbabilityManager : Singleton<HealthProbabilityManager>
{
    [SerializeField][Range(0, _maxValue)] private int _minHighHealth = 0;
    [SerializeField][Range(0, _maxValue)] private int _minLowHealth = 10;
    [SerializeField][Range(0, _maxValue)] private int _maxLowHealth = 20;
    [SerializeField][Range(0, _maxValue)] private int _maxHighHealth = 10;

    private const int _maxValue = 40;

    public int MinLowHealth { get { return _minLowHealth; } }
    public int MaxLowHealth { get { return _maxLowHealth; } }
    public int MinHighHealth { get { return _minHighHealth; } }
    public int MaxHighHealth { get { return _maxHighHealth; } }
    public static int MaxValue { get { return _maxValue; } }

    public int CaluculateSpawnedHealth()
    {
        float xValue = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this) / PlayerInteractions.Instance.MaxHealthPoints;

        // Example with the defaults at half health (x 0.5): min is 10 + (0 - 10) * 0.5 = 5 and max
        // is 20 + (10 - 20) * 0.5 = 15, so the result is a rounded value from 5 to 15.
        float minValue = GetPointOnLine(MinLowHealth, MinHighHealth, xValue);
        float maxValue = GetPointOnLine(MaxLowHealth, MaxHighHealth, xValue);

        float deltaValue = maxValue - minValue;

        return Mathf.RoundToInt(minValue + (deltaValue * Random.value));
    }

    public float GetPointOnLine(int min, int max, float xValue)
    {
        var slope = max - min;
        var intercept = min;

        return slope * xValue + intercept;
    }
}
