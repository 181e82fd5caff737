using UnityEngine;
using System;
using SelbeRio.Standalone;
using SelbeRio.Interface;
using SelbeRio.Data;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Video;
using SelbeRio.Sound;

namespace SelbeRio.Interface
{
    /// <summary>
    /// Start-up script. It applies the saved quality and volume settings, then plays the logo
    /// video.
    /// </summary>
    public class GlobalInit : MonoBehaviour
    {
    	public GameObject loadingScreenPrefab;

        // the chapters' playlists, as set in the inspector
        public CapitolList[] capitols;
    	
        public Version currentVersion;

        /// <summary>
        /// Awake runs before any Start, so the player flag is set before the first video is
        /// configured.
        /// </summary>
        void Awake()
        {
            FullscreenPlayer.isDebug = false;
        }


        void Start()
        {


            // System.Version throws on a malformed VERSION_STRING, which would stop the rest of
            // Start.
            currentVersion = new Version(ProductConfig.getInstance().VERSION_STRING);

            // used by the VersionCheck to get the update URL
            VersionCheck.updateURL = ProductConfig.getInstance().UPDATE_URL;
            
            SettingsFactory.setSettingsReference(SaveDataManager.getInstance());

            // registers each chapter's playlist once, as a copy of the inspector's list
            if (InterfacePlayList.ActionList.chapters.Count == 0)
                foreach (CapitolList capitol in capitols)
                    InterfacePlayList.ActionList.AddCapitol(new System.Collections.Generic.List<InterfacePlayList.InterfaceAction>(capitol.Clone().elements));
    		

    		//two scenes needs a different loading screem. one for navigation and the other for loading the game scenes
    		Navigation.Navigator.getInstance().setLoadingScreenPrefab<LoadingScreen>
    			(loadingScreenPrefab);

    		
    		// Switches quality only when the saved level differs from the current one.
    		if (QualitySettings.GetQualityLevel() != SaveDataManager.getInstance().QualityLevel)
    						QualitySettings.SetQualityLevel(SaveDataManager.getInstance().QualityLevel);
    					

            // load the saved mixer settings
            SelbeRio.Sound.SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = SaveDataManager.getInstance().backgroundVolume;
            // These layer names must match the ones SoundManager registers.
            SelbeRio.Sound.SoundManager.getInstance().getLayerByName("SFX").Volume = SaveDataManager.getInstance().sfxVolume;
            SelbeRio.Sound.SoundManager.getInstance().getLayerByName("VOICE").Volume = SaveDataManager.getInstance().voiceVolume;


            // Always called with OK here, so the logo opens right after the settings are applied.
            versionCheckDone(VersionCheckState.OK);
        }

        private void versionCheckDone(VersionCheckState state)
        {
            switch (state)
            {
                case VersionCheckState.NEWER_ON_SERVER:
                    Debug.Log("Server has newer version!");
                    break;
                case VersionCheckState.OK:
                    Debug.Log("Client has right version.");
                    break;
                default:
                    Debug.Log("Version check failed, move on!");
                    break;

            }




            // open up the logo
            openLogo();
        }

        void openLogo()
        {
            // The logo is played from StreamingAssets, unlike lesson videos.
            MovieConfig.Create("logo.mp4", "DRM", "DRM", false, false, false, false, true, MovieConfig.MovieType.STREAMING_ASSETS);
            Navigation.Navigator.getInstance().LoadLevel("VideoPlayer");
        }



    }
}
