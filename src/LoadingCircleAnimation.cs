/*
 * Spins the object about its z axis at 300 degrees per second, negative direction, scaled by frame
 * time.
 */
using UnityEngine;

public class LoadingCircleAnimation : MonoBehaviour
{
    private Transform T;
    void Awake()
    {
        T = GetComponent<Transform>();
    }
    void Update()
    {
        T.Rotate(0, 0, -300 * Time.deltaTime);
    }
}
