using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

public class ServerInfo : MonoBehaviour
{
    /// <summary>
    /// Set in Start and used by the static PlayFab callbacks to start coroutines, so Start must run
    /// before any download URL returns.
    /// </summary>
    private static ServerInfo instance;

    //Ad Stuff
    private static string _graphicAdUrl1;
    private static string _graphicAdUrl2;
    private static string _graphicAdUrl3;
    private static string url1;
    private static string url2;
    private static string url3;
    private static string urlMG;

    public static GameObject blankAd1;
    public static GameObject blankAd2;
    public static GameObject blankAd3;

    // Use this for initialization
    void Start()
    {
        instance = this;

        // The three banner slots come from the NativeAdScript on the same GameObject; each must
        // carry an Image component for the loaders to assign sprites.
        blankAd1 = GetComponent<NativeAdScript>().App1;
        blankAd2 = GetComponent<NativeAdScript>().App2;
        blankAd3 = GetComponent<NativeAdScript>().App3;

    }

    public void getAdUrlFromServer1()
    {
        var getServerRequest = new GetContentDownloadUrlRequest()
        {
            Key = "localads/localad1.png"
        };

        // The image URL and the click link are requested in parallel, and neither callback waits
        // for the other.
        PlayFabClientAPI.GetContentDownloadUrl(getServerRequest, OnGetDownloadUrlSuccess1, OnPlayFabCallbackError);
        RequestUrl1();
    }

    public void getAdUrlFromServer2()
    {
        var getServerRequest = new GetContentDownloadUrlRequest()
        {
            Key = "localads/localad2.png"
        };


        PlayFabClientAPI.GetContentDownloadUrl(getServerRequest, OnGetDownloadUrlSuccess2, OnPlayFabCallbackError);
        RequestUrl2();
    }

    public void getAdUrlFromServer3()
    {
        var getServerRequest = new GetContentDownloadUrlRequest()
        {
            Key = "localads/localad3.png"
        };


        // Only the third fetch also requests the promoted-game link, so that link is refreshed
        // only when this method is called.
        PlayFabClientAPI.GetContentDownloadUrl(getServerRequest, OnGetDownloadUrlSuccess3, OnPlayFabCallbackError);
        RequestUrl3();
        RequestUrlMG();
    }

    private static void OnGetDownloadUrlSuccess1(GetContentDownloadUrlResult result)
    {
        _graphicAdUrl1 = result.URL;
        Debug.Log("Graphic Ad URL: " + _graphicAdUrl1);
        instance.StartCoroutine(instance.LoadAdIntoImage1());
    }

    private static void OnGetDownloadUrlSuccess2(GetContentDownloadUrlResult result)
    {
        _graphicAdUrl2 = result.URL;
        Debug.Log("Graphic Ad URL: " + _graphicAdUrl2);
        instance.StartCoroutine(instance.LoadAdIntoImage2());
    }

    private static void OnGetDownloadUrlSuccess3(GetContentDownloadUrlResult result)
    {
        _graphicAdUrl3 = result.URL;
        Debug.Log("Graphic Ad URL: " + _graphicAdUrl3);
        instance.StartCoroutine(instance.LoadAdIntoImage3());
    }

    /// <summary>
    /// Failures only go to the log, so the slot keeps its previous image and no retry is made.
    /// </summary>
    private static void OnPlayFabCallbackError(PlayFabError error)
    {
        Debug.Log(error);
    }

    IEnumerator LoadAdIntoImage1()
    {
        // Start a download of the given URL
        Texture2D tex;
        // The 4x4 size is only a starting point, because LoadImageIntoTexture resizes the texture
        // to the downloaded image.
        tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        // _graphicAdUrl1 must already hold the download URL, so this coroutine is only started
        // from its success callback.
        using (WWW www = new WWW(_graphicAdUrl1))
        {
            // Wait for download to complete
            yield return www;
            // assign texture
            www.LoadImageIntoTexture(tex);

            // The full texture rect with a (0.5, 0.5) pivot centers the sprite, so a 300x250 image
            // gives a 300x250 sprite around its middle.
            blankAd1.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
    IEnumerator LoadAdIntoImage2()
    {
        // Start a download of the given URL
        Texture2D tex;
        tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        using (WWW www = new WWW(_graphicAdUrl2))
        {
            // Wait for download to complete
            yield return www;
            // assign texture
            www.LoadImageIntoTexture(tex);

            blankAd2.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
    IEnumerator LoadAdIntoImage3()
    {
        // Start a download of the given URL
        Texture2D tex;
        tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        using (WWW www = new WWW(_graphicAdUrl3))
        {
            // Wait for download to complete
            yield return www;
            // assign texture
            www.LoadImageIntoTexture(tex);

            blankAd3.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    //Request urls for ads
    void RequestUrl1()
    {
        // You can pass a parameter object into the CloudScript. Here I just create a random object on the spot.
        var request = new ExecuteCloudScriptRequest { FunctionName = "requestURL1", FunctionParameter = new { name = "YOUR NAME" }, GeneratePlayStreamEvent = true };
        PlayFabClientAPI.ExecuteCloudScript(request, OnRequestUrlSuccess1, OnErrorShared); //Call the cloud script API

    }

    void RequestUrl2()
    {
        // You can pass a parameter object into the CloudScript. Here I just create a random object on the spot.
        var request = new ExecuteCloudScriptRequest { FunctionName = "requestURL2", FunctionParameter = new { name = "YOUR NAME" }, GeneratePlayStreamEvent = true };
        PlayFabClientAPI.ExecuteCloudScript(request, OnRequestUrlSuccess2, OnErrorShared); //Call the cloud script API

    }

    void RequestUrl3()
    {
        // You can pass a parameter object into the CloudScript. Here I just create a random object on the spot.
        var request = new ExecuteCloudScriptRequest { FunctionName = "requestURL3", FunctionParameter = new { name = "YOUR NAME" }, GeneratePlayStreamEvent = true };
        PlayFabClientAPI.ExecuteCloudScript(request, OnRequestUrlSuccess3, OnErrorShared); //Call the cloud script API

    }

    void RequestUrlMG()
    {
        // You can pass a parameter object into the CloudScript. Here I just create a random object on the spot.
        var request = new ExecuteCloudScriptRequest { FunctionName = "requestURLMG", FunctionParameter = new { name = "YOUR NAME" }, GeneratePlayStreamEvent = true };
        PlayFabClientAPI.ExecuteCloudScript(request, OnRequestUrlMGSuccess, OnErrorShared); //Call the cloud script API
    }

    //Get URLs
    private static void OnRequestUrlSuccess1(ExecuteCloudScriptResult result)
    {
        Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
        // The cast assumes the cloud function returns a JSON object or nothing; with no result,
        // or no "messageValue" key, messageValue stays null, so url1 is then null.
        var jsonResult1 = (JsonObject)result.FunctionResult;
        object messageValue = null;
        jsonResult1?.TryGetValue("messageValue", out messageValue); // note how "messageValue" directly corresponds to the JSON values set in Cloud Script

        // Click(1) opens whatever is stored here, so it stays null until this callback has run.
        url1 = (string)messageValue;

    }

    private static void OnRequestUrlSuccess2(ExecuteCloudScriptResult result)
    {
        Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
        var jsonResult2 = (JsonObject)result.FunctionResult;
        object messageValue = null;
        jsonResult2?.TryGetValue("messageValue", out messageValue); // note how "messageValue" directly corresponds to the JSON values set in Cloud Script

        url2 = (string)messageValue;

        //Temp ad blocker
        if (url2 == "anus" | url1 == "anus" | url3 == "anus")
        {
            blankAd1.SetActive(false);
            blankAd2.SetActive(false);
            blankAd3.SetActive(false);
        }

    }

    private static void OnRequestUrlSuccess3(ExecuteCloudScriptResult result)
    {
        Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
        var jsonResult3 = (JsonObject)result.FunctionResult;
        object messageValue = null;
        jsonResult3?.TryGetValue("messageValue", out messageValue); // note how "messageValue" directly corresponds to the JSON values set in Cloud Script

        url3 = (string)messageValue;

    }

    private static void OnRequestUrlMGSuccess(ExecuteCloudScriptResult result)
    {
        Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
        var jsonResult4 = (JsonObject)result.FunctionResult;
        object messageValue = null;
        jsonResult4?.TryGetValue("messageValue", out messageValue); // note how "messageValue" directly corresponds to the JSON values set in Cloud Script

        urlMG = (string)messageValue;

        // The link is written only when it is missing or has changed, so the saved value always
        // matches the latest server reply.
        if(!PlayerPrefs.HasKey("MGLink") | PlayerPrefs.GetString("MGLink") != urlMG)
        {
            PlayerPrefs.SetString("MGLink", urlMG);
        }

    }

    //On Error
    private static void OnErrorShared(PlayFabError error)
    {
        // Cloud script failures are only logged, which leaves the stored link at its previous
        // value.
        Debug.Log(error.GenerateErrorReport());
    }

    /// <summary>
    /// Indexes 1 to 3 open the banner links and 4 opens the promoted-game link; any other index
    /// does nothing.
    /// </summary>
    public void Click(int index)
    {
        switch (index)
        {
            case 1:
                Application.OpenURL(url1);
                break;
            case 2:
                Application.OpenURL(url2);
                break;
            case 3:
                Application.OpenURL(url3);
                break;
            case 4:
                Application.OpenURL(urlMG);
                break;
        }
    }
}
