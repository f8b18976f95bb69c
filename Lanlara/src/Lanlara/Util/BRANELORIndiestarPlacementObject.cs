/*
 * Presents an IndieStar popup of a type picked at random from supprtedBannerTypes. The placement
 * registers this GameObject's name and the PopupCloseHandler method name with the native plugin,
 * then marks itself ready. Each successful show uses up that readiness, and only the close
 * callback restores it and raises OnContentsHide.
 */
using System.Collections;
using System.Collections.Generic;

using System;
using System.Security.Cryptography;

using UnityEngine;

using IndieStarUnity;

namespace Lanlara.Util {
    public class BRANELORIndiestarPlacementObject : PlacementBase {
        public enum TYPE {
            BASIC,
            MOREGAME,
            MOREGAMESIMPLE,
            COVERFLOW
        }

        /// <summary>
        /// Must be non-empty whenever show runs: Random.Range with int bounds excludes Count, so
        /// three entries give 0, 1 or 2, and an empty list makes the index fail.
        /// </summary>
        public List<TYPE> supprtedBannerTypes;

        public override event System.Action<PlacementBase> OnContentsShow;
        public override event System.Action<PlacementBase> OnContentsHide;

        void OnEnable() {
            base.OnEnable();
        }

        void Tapjoy_OnVideoComplete() {
            if (!isShowed)
                return;
        }

        new IEnumerator Start() {
            preparePlacement();
            yield return null;
        }

        void preparePlacement() {
            // The handler is registered as a string, so renaming this method or the GameObject
            // breaks the close callback.
            IndieStarForAOS.instance.RegisterPopupCloseHandler(gameObject.name, "PopupCloseHandler");

            request();
        }

        void PopupCloseHandler(string ev) {
            print("PopupCloseHandler :" + gameObject.name);
            if (OnContentsHide != null) {
                OnContentsHide(this);
            }
            request();
        }
        void OS_Player_onPlayerUpdated() {
        }

        void OnDisable() {
            base.OnDisable();
		}

		/// <summary>
		/// No network request is made here; readiness is just the inherited requestLoaded flag set
		/// to true.
		/// </summary>
		void request() {
            requestLoaded = true;
        }

        public override bool isReady() {
            return requestLoaded;
        }

        public override bool canSkip() {
            // Skippable when the weight is zero or while a shown popup has not yet been closed.
            return weight == 0f || !isReady();
        }

        public override bool show() {
            if (isReady()) {
                // Cleared before showing, so any further show is refused until PopupCloseHandler
                // calls request.
                requestLoaded = false;

                TYPE t = supprtedBannerTypes[UnityEngine.Random.Range(0, supprtedBannerTypes.Count)];
                
                if (t == TYPE.BASIC) {
                    IndieStarForAOS.instance.PopupOnIndieStar();
                    isShowed = true;

                    return true;
                } else if (t == TYPE.MOREGAMESIMPLE) {
                    IndieStarForAOS.instance.MoreGameSimpleOnIndieStar();
                    isShowed = true;

                    return true;
                } else if (t == TYPE.MOREGAME) {
                    IndieStarForAOS.instance.MoreGameOnIndieStar();
                    isShowed = true;

                    return true;
                } else if (t == TYPE.COVERFLOW) {
                    IndieStarForAOS.instance.CoverFlowOnIndieStar();
                    isShowed = true;

                    return true;
                }
                
                isShowed = false;
                return false;
            } else {
                isShowed = false;
                return false;
            }
        }

        public override void hide() {
        }
    }
}
