using UnityEngine;

// The menu's three ad slots (each with an Image), filled by the ServerInfo beside it.
public class NativeAdScript : MonoBehaviour
{
    public GameObject App1;
    public GameObject App2;
    public GameObject App3;

    void Start()
    {
        // The answers come on later frames, after ServerInfo's Start has taken the slots.
        ServerInfo server = GetComponent<ServerInfo>();
        server.getAdUrlFromServer1();
        server.getAdUrlFromServer2();
        server.getAdUrlFromServer3();
    }
}
