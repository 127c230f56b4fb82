/*
 * Rebuilds a child "visual" from a prefab and wires its parts into sibling components. Rebuild,
 * run on Awake, saves the old visual's RectTransform layout, deletes all children, and
 * instantiates and parents a new copy. It then uses reflection to fill each public field tagged
 * PrefabInstanceField on the other components with the matching component found at the tagged
 * path.
 */
using System;
using System.Reflection;

using UnityEngine;
using UnityEngine.Events;

[AttributeUsage(AttributeTargets.Field)]
public class PrefabInstanceField : Attribute {
    /// <summary>
    /// Child path under the visual, given to Transform.Find.
    /// </summary>
    public string path;
    public PrefabInstanceField(string path) { this.path = path; }
}

public class PrefabInstance : MonoBehaviour {

    [HideInInspector]
    public GameObject visual;
    public GameObject visualPrefab;

    void Awake() {
        Rebuild();
    }
    void OnDestroy()
    {
    }

    public void Rebuild() {
        if (visualPrefab == null)
            return;

        TransformData transformData = null;
        // The existing visual must have a RectTransform, since its layout is read from there.
        if(visual != null) 
            transformData = visual.GetComponent<RectTransform>().getTransformData();

        // Children are removed from the last index down so that each removal does not shift the
        // indices still to be visited.
        for (int i = gameObject.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(gameObject.transform.GetChild(i).gameObject);
        }

        visual = Instantiate(visualPrefab);
        visual.transform.SetParent(gameObject.transform);
        visual.name = "(Visual)";

        // SetParent keeps the world transform by default, so a fresh visual is reset to unit scale
        // at the local origin.
        if (transformData == null)
        {
            visual.transform.localScale = Vector3.one;
            visual.transform.localPosition = Vector3.zero;
        }
        else
        {
            visual.GetComponent<RectTransform>().setTransformData(transformData);
        }

        var components = gameObject.GetComponents(typeof(Component));
        for (int i = 0; i < components.Length; ++i) {
            if (components[i] == this)
                continue;
            var componentType = components[i].GetType();
            var componentFields = componentType.GetFields(
                BindingFlags.Instance | BindingFlags.Public
            );
            foreach (var componentField in componentFields) {
                PrefabInstanceField fieldToSet = Attribute.GetCustomAttribute(componentField, typeof(PrefabInstanceField)) as PrefabInstanceField;
                if (fieldToSet != null) {
                    // The path must exist under the visual, because Find returns null when it does
                    // not and the lookup then throws. The component is fetched by the field's
                    // declared type.
                    componentField.SetValue(components[i], visual.transform.Find(fieldToSet.path).gameObject.GetComponent(componentField.FieldType));
                }
            }
        }
    }
}
