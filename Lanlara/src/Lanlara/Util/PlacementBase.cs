/*
 * Abstract base for one ad source: subclasses supply readiness, skipping, show and hide, while the
 * shared fields hold the routing id, weight and request bookkeeping read by the manager and the
 * server config.
 */
using UnityEngine;
using Lanlara;
namespace Lanlara.Util
{
		public abstract class PlacementBase : MonoBehaviour
		{
				public enum ActivePlatform
				{
						all,
						ios,
						android
				}
        
				public string PlacementID;
				public ActivePlatform activePlatform;
				public bool isShowed;
				public string PlacementGUID;
				public bool requestLoaded;
				public int opendCnt;
				public bool autoStart;
                [HideInInspector]
				public int errCode = 0;

				/// <summary>
				/// -1 means no cap; otherwise canSendRequest allows requests while the count from
				/// onRequestSent stays below it.
				/// </summary>
				public int maxAllowedRequestSendCnt = -1;
                
				int requestSentCnt;

				/// <summary>
				/// Relative share in the weighted pick; setWeight lets the server config replace
				/// it.
				/// </summary>
				public float weight = 1; 

				public abstract bool isReady ();

				public abstract bool canSkip ();

				public abstract bool show ();

				public abstract void hide ();

				public virtual event System.Action<PlacementBase> OnContentsShow;
 

				public virtual event System.Action<PlacementBase> OnContentsHide;
 

				public virtual event System.Action<PlacementBase> OnVideoComplete;
 

        
				/// <summary>
				/// Non-virtual; subclasses declare their own OnEnable and OnDisable and call these
				/// through base.
				/// </summary>
				public void OnEnable ()
				{
						
				}
        
				public void OnDisable ()
				{
						
				}            
        
				public virtual void setWeight (float w)
				{
						weight = w;
				}

				public virtual void onPlacementRequested ()
				{
				}

				public virtual void run ()
				{
						return;
				}

				protected bool canSendRequest ()
				{
						// Both the cap and the platform must allow: the platform test accepts only
						// all and android, so an ios-only placement never sends.
						return (maxAllowedRequestSendCnt == -1 || requestSentCnt < maxAllowedRequestSendCnt) && 
                (activePlatform == ActivePlatform.all || activePlatform == ActivePlatform.android);
				}

				protected void onRequestSent ()
				{
						requestSentCnt++;
				}
		}
}
