/*
 * Shared base for popup controllers: createView logs a design event, loads the named prefab from
 * Resources, takes its T component as view, and then re-parents the instance onto the top canvas
 * with a blocker behind its content. It also stores the numeric id and custom id that are used to
 * look popups up, and offers viewReady as a hook that runs once the view exists.
 */
using System.Collections;
using UnityEngine;

namespace controller.popup
{
    public class BasePopupVC<T>
    {
        public int id;
        public T view;
        public string customId;
        /// <summary>
        /// Read one frame after creation in viewAlign; subclasses that clear it do so before
        /// calling createView.
        /// </summary>
        public bool isInTopLayer = true;

        public void createView(string viewName, bool showPreloader = false)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(viewName);
            // Coroutines run synchronously up to their first yield, so with showPreloader false
            // the view is assigned before createView returns; with true it stays unset until the
            // next frame.
            GameManager.instance.StartCoroutine(createViewCoru (viewName, showPreloader));
        }

        private IEnumerator createViewCoru (string viewName, bool showPreloader)
        {
            if (showPreloader)
            {
                GameManager.instance.viewManager.showPreloader(true);
                // Lets one frame pass with the preloader on before the prefab is loaded.
                yield return null;
            }

            GameObject prefab = Resources.Load<GameObject>(viewName);
            GameObject instance = Object.Instantiate(prefab);

            view = instance.GetComponent<T>();

            instance.AddComponent<CanvasGroup>();

            // viewAlign runs at once up to its own yield, so the blocker is added now and the view
            // moves to the canvas a frame later.
            GameManager.instance.StartCoroutine (viewAlign());
            GameManager.instance.viewManager.showPreloader(false);
            viewReady();
        }

        public int getId()
        {
            return id;
        }

        public void setId(int id)
        {
            this.id = id;
        }

        public string getCustomId()
        {
            return customId;
        }

        public void setCustomId(string customId)
        {
            this.customId = customId;
        }

        private IEnumerator viewAlign ()
        {
            MonoBehaviour viewObj = view as MonoBehaviour;
            if (viewObj == null || viewObj.gameObject == null)
            {
                yield break;
            }

            // The blocker is made the first child, so it is drawn beneath the popup's own content.
            Transform blocker = Object.Instantiate (Resources.Load<GameObject>("Blocker")).transform;
            blocker.SetParent (viewObj.transform, false);
            blocker.gameObject.SetActive (true);
            blocker.SetParent (viewObj.transform);
            blocker.transform.localScale = Vector3.one;
            blocker.SetAsFirstSibling ();

            yield return null;
            if (isInTopLayer) {
                viewObj.gameObject.transform.SetParent (GameManager.instance.viewManager.mainCanvasTop);
            } else {
                DebugUtil.LogJS ("<<< POP NOT TOP LAYER >>>", DebugTags.CHECK_POINT);
                viewObj.gameObject.transform.SetParent (GameManager.instance.viewManager.mainCanvasTop);
            }

            // Reset after re-parenting so the popup sits at the canvas origin at unit scale.
            viewObj.gameObject.transform.localScale = Vector3.one;
            viewObj.gameObject.transform.localPosition = Vector3.zero;
        }

        internal virtual void viewReady ()
        {
        }
    }
}
