/*
 * MonoBehaviour with a private completion-time field and empty Awake and OnDestroy hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;

public class ConstructionBuildingVP : MonoBehaviour
{
    private float needsTimeToComplete;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }
}
