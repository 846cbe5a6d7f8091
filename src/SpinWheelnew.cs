using UnityEngine;

/// <summary>
/// One ring of a digit wheel (ten sectors unless set otherwise). It turns to the drawn digit and
/// keeps the number it shows. Wheel 1 is the outer ring; each inner ring stops a second later,
/// in step with the screens' digit-by-digit reveal.
/// </summary>
public class SpinWheelnew : MonoBehaviour
{
    /// <summary>
    /// The drawn value, as the screen sets it before turning the wheel.
    /// </summary>
    public int temp;
    public int sectors = 10;
    public int turns = 3;
    public float spinTime = 5f;

    private float angle;

    /// <summary>
    /// The number the wheel shows; empty until it has turned once.
    /// </summary>
    public string number { get; private set; } = string.Empty;

    /// <summary>
    /// Spins a few full turns and stops on the number's sector.
    /// </summary>
    public void startRotation(string number, int wheelIndex)
    {
        int sector;
        if (!int.TryParse(number, out sector))
        {
            return;
        }
        float time = spinTime + (wheelIndex - 1);
        float add = turns * 360f + AngleTo(sector);
        LeanTween.cancel(gameObject);
        LeanTween.rotateAroundLocal(gameObject, Vector3.back, add, time).setOnComplete(() =>
        {
            this.number = number;
        });
        angle = SectorAngle(sector);
    }

    /// <summary>
    /// Sets the wheel on the number at once (joining a round shows the last draw).
    /// </summary>
    public void startRotationImmediate(string number, int wheelIndex)
    {
        int sector;
        if (!int.TryParse(number, out sector))
        {
            return;
        }
        LeanTween.cancel(gameObject);
        LeanTween.rotateAroundLocal(gameObject, Vector3.back, AngleTo(sector), 0f);
        angle = SectorAngle(sector);
        this.number = number;
    }

    private float SectorAngle(int sector)
    {
        return (360f / sectors) * (sector % sectors);
    }

    /// <summary>
    /// The forward turn from the current sector to this one, under a full turn.
    /// </summary>
    private float AngleTo(int sector)
    {
        float add = SectorAngle(sector) - angle;
        return add < 0f ? add + 360f : add;
    }
}
