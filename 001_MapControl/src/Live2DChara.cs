using Live2D.Cubism.Core;
using Live2D.Cubism.Framework.LookAt;
using UnityEngine;

/// <summary>
/// Empty component; all character playback goes through Live2DCharaManager.
/// </summary>
public class Live2DChara : MonoBehaviour
{
 

    // Use this for initialization
    void Start()
    {
 
    } 
   
    // Update is called once per frame
    void Update()
    {

    }
     
}
