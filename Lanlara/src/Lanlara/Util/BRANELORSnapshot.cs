using UnityEngine;
using System.Collections;
using System.IO;
using Lanlara.Util;
using Newtonsoft.Json;
using DorroRix;
using System.Collections.Generic;

namespace Lanlara.Util
{
    public class BRANELORSnapshot : DorroRix.MonoSingletonBase<BRANELORSnapshot>
    {
        public UITexture textureSnapshot;
        public UIPanel animatedPanel;
        public Animator animator;
        public string sfx_snapshot_saved;
        public string sfx_snapshot_toggle;
        public UIPanel pnlBlock;

        bool isSnapshotOpen;
        bool snapShotAvailable;

        void OnEnable()
        {
            OS_GameController.OnRequestSnapshot += OS_GameController_OnRequestSnapshot;
        }

        void OS_GameController_OnRequestSnapshot()
        {
            StartCoroutine(takeSnapshot());
        }

        void OnDisable()
        {
            OS_GameController.OnRequestSnapshot -= OS_GameController_OnRequestSnapshot;
        }


        void Start()
        {
            pnlBlock.gameObject.SetActive(false);
            animatedPanel.gameObject.SetActive(false);
        }

        IEnumerator takeSnapshot()
        {
            
            #if true
                animatedPanel.alpha = 0;
                animatedPanel.gameObject.SetActive(true);
                yield return new WaitForEndOfFrame();
            
                int width = Screen.width;
                int height = Screen.height;

                Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
                tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
                tex.Apply ();
                textureSnapshot.mainTexture = tex;

                yield return null;
                NGUITools.BringForward(gameObject);
                animator.SetTrigger("saved");
                AudioController.Play(sfx_snapshot_saved);
                snapShotAvailable = true;
            #endif
            yield break;
        }

        void showSnapshot()
        {
            animator.SetTrigger("show");
        }

        void hideSnapshot()
        {
            animator.SetTrigger("hide");
        }

        public bool toggleSnapShot()
        {
            return toggleSnapShot(false);
        }

        public bool toggleSnapShot(bool backButton)
        {
            if( !isSnapshotOpen ){
                NGUITools.BringForward(gameObject);
                
                pnlBlock.gameObject.SetActive(true);
                showSnapshot();
                GetComponent<UIMCSMessageBox>().fireWinOpen();
                
                isSnapshotOpen = true;    
                saveSnapshotToFile();
                return true;
            }else{
                pnlBlock.gameObject.SetActive(false);
                hideSnapshot();
                isSnapshotOpen = false;
                if (!backButton) {
                    GetComponent<UIMCSMessageBox>().OnDisable();
                }
                return false;
            }
        }

        void saveSnapshotToFile()
        {
            byte[] bytes = (textureSnapshot.mainTexture as Texture2D).EncodeToPNG();
            string snapShotPath = Path.Combine( Application.persistentDataPath , "share_screenshot.png");
            System.IO.File.WriteAllBytes( snapShotPath , bytes);
        }

        public bool hasSnapShot(){
            return snapShotAvailable;
        }

        public void doToggleSnapshot(string title,string body){
            StartCoroutine(coToggleSnapshot(title,body));
        }

        IEnumerator coToggleSnapshot(string title,string body){
            if (hasSnapShot()) {
                if (toggleSnapShot ()) {
                    yield return new WaitForSeconds(0.8f);
                    string snapShotPath = Path.Combine( Application.persistentDataPath , "share_screenshot.png");
                    StuckPixel.SPAndroidShare.ShareFile(snapShotPath,title,body);//share_screenshot.png
                }
            }
        }

    }
}
