// Stand-in for Live2D Cubism's look-at framework (namespace Live2D.Cubism.Framework.LookAt). The game
// imports the namespace but uses nothing from it, so only its controller component is here, with no members.
using UnityEngine;

namespace Live2D.Cubism.Framework.LookAt
{
    public class CubismLookController : MonoBehaviour
    {
    }
}
