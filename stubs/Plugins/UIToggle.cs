// Stands in for NGUI's UIToggle: holds its checked value.
public class UIToggle : UnityEngine.MonoBehaviour
{
    public bool value;
}
