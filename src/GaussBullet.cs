/*
 * Instant hitscan shot. A ray along forward, ignoring triggers, finds the first obstacle in
 * rayHitLayer and shortens the range to it. The beam is drawn to that length, and every
 * enemy-layer collider along the shortened ray is damaged, so the shot pierces. The object is
 * removed after half a second.
 */
using UnityEngine;

public class GaussBullet : BaseBullet
{
    public LayerMask rayHitLayer;

    public LineRenderer lineRenderer;

    // Start is called before the first frame update
    void Start()
    {
        RaycastHit hit;
        if (Physics.Raycast(m_rb.position, transform.forward, out hit, radiusAttack, rayHitLayer, QueryTriggerInteraction.Ignore))
        {
            radiusAttack = (hit.point - m_rb.position).magnitude;
            Instantiate(explosionFX, hit.point, transform.rotation);
        }
        // The second point is in local space, so the beam extends radiusAttack units along the
        // object's forward axis.
        lineRenderer.SetPosition(1, new Vector3(0, 0, radiusAttack));
        RaycastHit[] hits = Physics.RaycastAll(m_rb.position,transform.forward, radiusAttack, GameManager.enemyLayer, QueryTriggerInteraction.Ignore);
        foreach (RaycastHit h in hits)
        {
            BaseTank tank = h.transform.GetComponent<BaseTank>();
            if (tank != null)
            {
                tank.TakeDamage(damage, null);
                Instantiate(explosionFX, h.point, transform.rotation);
            }
            else
            {
                Debug.LogWarning("wtf i just hitted?", h.collider);
            }
        }
        Destroy(gameObject, 0.5f);
    }
}
