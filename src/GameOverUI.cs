/*
 * An empty MonoBehaviour; its Start does nothing.
 */
using UnityEngine;

public class GameOverUI : MonoBehaviour
{
    
    void Start()
    {
        
    }

}
