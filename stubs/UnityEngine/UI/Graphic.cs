// Stand-in for UnityEngine.UI's graphics (Unity is not available here): Graphic with its colour and
// material, IMaterialModifier, Text, Image (fillAmount kept in 0..1) and RawImage. Nothing is drawn.
namespace UnityEngine.UI
{
    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }

        // The material after every IMaterialModifier on the object has had its turn, in component order.
        public virtual Material materialForRendering
        {
            get
            {
                var m = material;
                foreach (var modifier in GetComponents<IMaterialModifier>())
                    if (!(modifier is Behaviour b) || b.isActiveAndEnabled) m = modifier.GetModifiedMaterial(m);
                return m;
            }
        }
    }

    public class Text : Graphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
