/*
 * Declares an empty MonoBehaviour that implements IViewPresenter with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data;
using DG.Tweening;

namespace view.splashscreen
{
    public class LoadingScreenVP : MonoBehaviour, view.IViewPresenter
    {
    }
}
