/*
 * Exposes one player prefab field; Start, Awake and Update contain no code.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{

    public Transform playerPrefab;
    void Start()
    {

    }

    void Awake()
    {

    }
    void Update()
    {

    }
}
