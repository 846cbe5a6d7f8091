using UnityEngine;

/// <summary>
/// A screen's how-to-play panel. The screens show and hide it; it has no behaviour of its own.
/// </summary>
public class InstructionPanel : MonoBehaviour
{
}
