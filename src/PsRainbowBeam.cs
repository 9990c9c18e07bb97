/*
 * Orients a glow particle effect along a beam's travel direction and offsets it, or stops and
 * hides it when the direction is zero.
 */
using UnityEngine;

public class PsRainbowBeam : MonoBehaviour
{
	public TrailRenderer trailRenderer;
	public ParticleSystem psGlow;

    public void Init(Vector3 moveDirection, Color color)
    {
        psGlow.gameObject.SetActive(true);
        psGlow.Play();
        if(moveDirection != Vector3.zero)
        {
            // Atan2 gives the travel angle in degrees; moving right (1,0) gives 0, and the glow is
            // turned by -180 to face back along the path.
            float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
            psGlow.transform.rotation = Quaternion.AngleAxis(angle - 180f, Vector3.forward);
            // The offset is added to the existing position, so every Init with a nonzero direction
            // moves the glow a further 0.35 units.
            psGlow.transform.localPosition += psGlow.transform.right * 0.35f;
        }
        else
        {
            // A zero direction stops and hides the glow that Play just started.
            psGlow.Stop();
            psGlow.gameObject.SetActive(false);
        }
    }

	public void DisableGlow(){
		psGlow.Stop ();
		psGlow.gameObject.SetActive( false );
	}
}
