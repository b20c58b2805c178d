// Stands in for TextMesh Pro's TextMeshPro component: holds its text, draws nothing.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
