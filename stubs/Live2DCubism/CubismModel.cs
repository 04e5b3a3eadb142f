// Stand-in for Live2D Cubism's model component (Live2D.Cubism.Core.CubismModel). The game only switches
// it on and off (Behaviour.enabled); no model is drawn.
using UnityEngine;

namespace Live2D.Cubism.Core
{
    public class CubismModel : MonoBehaviour
    {
    }
}
