/*
 * Holds the head, body and team part tables in one instance that survives scene loads. Any later
 * copy destroys itself in Awake.
 */
using UnityEngine;

public class TankPartsManager : MonoBehaviour {

    public static TankPartsManager instance = null;

    public TankPartInfo[] partsHead;
    public TankPartInfo[] partsBody;
    public TankPartInfo[] partsTeam;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {

    }
}
