/*
 * Plain holder for a transform's local position, rotation, scale and RectTransform size and anchor
 * values.
 */
using UnityEngine;

public class TransformData {
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;
    public Vector2 sizeDelta;
    public Vector2 anchoredPosition;
    public Vector2 anchorMax;
    public Vector2 anchorMin;
}
