/*
 * Reverses every ant within radius of raycastOrigin when DetectColliders is called, and draws that
 * area in the editor while the wall is selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Wall: MonoBehaviour
{
    private string ANT_TAG = "Ant";
    public Transform raycastOrigin;

    public float radius;

    public UnityEvent OnBegin, OnDone;

    void Update()
    {

    }

    public void DetectColliders()
    {
        // No layer mask is passed, so every layer is checked and the Ant tag does the filtering;
        // each object tagged Ant is expected to carry a Behaviour.
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(raycastOrigin.position, radius);
        foreach (Collider2D hitCollider in hitColliders)
        {
            if (hitCollider.tag == ANT_TAG)
            {
                Debug.Log("Collider hit: " + hitCollider.name);
                hitCollider.GetComponent<Behaviour>().TurnAround();
            }
        }
    }

    private IEnumerator EnableCollider()
    {
        yield return new WaitForSeconds(0.01f);
        OnDone?.Invoke();
    }

    private void OnDrawGizmosSelected()
    {
        // Draw a blue sphere at the raycast origin's position
        Gizmos.color = Color.blue;
        // Falling back to the world origin lets the gizmo draw before raycastOrigin is assigned.
        Gizmos.DrawSphere(raycastOrigin == null ? Vector3.zero : raycastOrigin.position, radius);
    }
}
