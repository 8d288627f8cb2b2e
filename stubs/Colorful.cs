// Stand-in for Colorful's LookupFilter3D (Colorful): the colour-grading image effect. It holds its
// lookup texture; there is no renderer to apply it.
using UnityEngine;

namespace Colorful {
    public class LookupFilter3D : MonoBehaviour {
        public Texture2D LookupTexture;
    }
}
