using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Monetization;
using ShowResult = UnityEngine.Monetization.ShowResult;

public class Publicidad: MonoBehaviour
{
    public int tipoVideo = 0; //0 reliza ninguna accion. 1 rcompensa al usuario. 2 no da recompensa al usuario
    public int estadoVideo = 0; //0 sin iniciar la llamada al video. 1 Mostrado, skipped. 2 Mostrado, Finished. Error: 3 No se mostio por un error
    public int fuenteVideo = 0; //0 para escenar principal. 1 para escena de la tienda, 
    public int auxVideo = 0;
    public int Ads = 1;


    void Start()
    {

    }
    public void iniciar()
    {
        // The second argument turns test mode off, so real ads are requested.
        Monetization.Initialize("YOUR_GAME_ID", false);
        StartCoroutine(ShowBannerWhenReady());
    }


        // Update is called once per frame
        void Update()
    {
        
    }
    public bool hayVideo(string tipo)
    {
        for (int i = 3; !Advertisement.IsReady(tipo) && i > 0; i--)
        {
            StartCoroutine(waiter());
        }
        // The answer reflects readiness only at the moment of this check.
        return Advertisement.IsReady(tipo);
    }

    private IEnumerator waiter()
    {
        yield return new WaitForSeconds(0.5f);
    }
    //METODOS USUALES PARA MOSTRAR LOS VIDEOS
    public void recompensa(int fuente)
    {
        // Resetting estadoVideo to 0 marks the show as pending until HandleShowResult runs.
        fuenteVideo = fuente;
        tipoVideo = 1;
        estadoVideo = 0;
        ShowAdCallbacks optionsRec = new ShowAdCallbacks();
        optionsRec.finishCallback = HandleShowResult;
        // The "rewardedVideo" placement is used for rewarded shows and "video" for plain ones.
        var recad = Monetization.GetPlacementContent("rewardedVideo") as ShowAdPlacementContent;

        // Content that is not ready or cannot show counts as a failed show.
        if (recad != null)
        {
            recad.Show(optionsRec);
        }
        else
        {
            HandleShowResult(ShowResult.Failed);
        }
    }
    public void noRecompensa(int fuente)
    {
        fuenteVideo = fuente;
        tipoVideo = 2;
        estadoVideo = 0;
        ShowAdCallbacks optionsRec = new ShowAdCallbacks();
        optionsRec.finishCallback = HandleShowResult;
        var recad = Monetization.GetPlacementContent("video") as ShowAdPlacementContent;

        // Content that is not ready or cannot show counts as a failed show.
        if (recad != null)
        {
            recad.Show(optionsRec);
        }
        else
        {
            HandleShowResult(ShowResult.Failed);
        }
    }
    //Aqui se manda recibe el resultado del visionado o el error.
    void HandleShowResult(ShowResult result)
    {
        // estadoVideo is set before the message is sent, so the receiver reads this show's result
        // alongside tipoVideo.
        switch (result)
        {
            case ShowResult.Skipped:
                estadoVideo = 1;
                break;
            case ShowResult.Finished:
                estadoVideo = 2;
                break;
            case ShowResult.Failed:
                estadoVideo = 3;
                break;
        }
        //Al final mandara a llamar la funcion que le llega segun la pantalla en la que fue llamado
        if (fuenteVideo == 0)
        {
            // Both screens look up the same "JuegoMain" object; only the message name differs, so
            // it must implement whichever of postVideo or postVideoCompra its source uses.
            GameObject.Find("JuegoMain").SendMessage("postVideo");
        }
        else if (fuenteVideo == 1)
        {
            GameObject.Find("JuegoMain").SendMessage("postVideoCompra");
        }
        
    }
    //PARA MOSTRAR LOS BANNERS
    IEnumerator ShowBannerWhenReady()
    {
        // Polls every half second until the "BannerBajo" placement is ready, then shows it once.
        while (!Advertisement.IsReady("BannerBajo"))
        {
            
            yield return new WaitForSeconds(0.5f);
        }
            
        
        Advertisement.Banner.Show("BannerBajo");
    }

}
