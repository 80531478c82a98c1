/*
 * Turns a projectile hit into a splatter. It plays the splat sound when asked, tints a pooled
 * particle effect, attaches a coloured splatter sprite to the struck obstacle scaled by impact
 * speed, and then sends Remove. The projectile data comes from the DataContainer on the same
 * object, read in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Splat : MonoBehaviour {
	ProjectileDataObject data;

    Transform T;

    public struct SplatOptions {
        public CollisionData collisionData;
        public bool playSplatSound;
    }

    void Awake ()
    {
	    T = GetComponent<Transform> ();

        if (GetComponent<DataContainer>() == null)
        {
            Debug.LogError("Data is null for " + gameObject.name + ", Please set the correct data asset for this prefab");
        }
        else
        {
            data = GetComponent<DataContainer>().data as ProjectileDataObject;
        }
    }
    public void DoSplat(SplatOptions options)
    {
        DoSplat(options.collisionData, options.playSplatSound);
    }

    public void DoSplat (CollisionData s) {
        // Callers that pass only collision data get the splat sound.
        DoSplat(s, true);
    }

    public void DoSplat (CollisionData s, bool playSplatSound) {

        #region COLLISION
        //Play sound
        if (playSplatSound)
        {
            SoundManager.instance.PlaySingleSFX(data.splatSound);
        }

        GameObject part = PoolManager.instance.Get("CollisionParticle");
        part.GetComponent<Transform>().position = T.position;
        ParticleSystem[] ps = part.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in ps)
        {
            p.startColor = data.splatColor;
        }
        //ARG! This is a hacky value for size! :)
        float size = Mathf.Lerp(0.5f, 2.0f, ( s.collision2d.relativeVelocity.sqrMagnitude - 500 )/ ( 3600 - 500));
        #endregion

        #region SPLAT
        //Do the splash
        Vector3 pos = T.position;

        GameObject splat = Instantiate<GameObject>(GameManager.instance.splatterPrefabs[0]);
        // Renderer.material gives this splatter its own material instance, so tinting it leaves
        // other splatters unchanged.
        splat.GetComponent<SpriteRenderer>().material.SetColor("_Color", data.splatColor);

        if (s.obstacle.GetComponent<SpriteRenderer>() != null)
        {
            // One sorting step above the obstacle keeps the splatter drawn on top of it.
            splat.GetComponent<SpriteRenderer>().sortingOrder = s.obstacle.GetComponent<SpriteRenderer>().sortingOrder + 1;
        }

        Transform splatTransform =  splat.GetComponent<Transform>();
        splatTransform.position = pos;
        splatTransform.localScale = new Vector3(size, size, size);
        // Parenting to the obstacle makes the splatter follow it as it moves; local z is then
        // zeroed so the splatter lies in the obstacle's plane.
        splatTransform.SetParent(s.obstacle.GetComponent<Transform>());
        splatTransform.localPosition = new Vector3(splatTransform.localPosition.x, splatTransform.localPosition.y, 0);
        #endregion

        // Remove is dispatched on this same GameObject once the splatter is placed.
        SendMessage("Remove");

    }

    public void PlaySplatSound()
    {
        SoundManager.instance.PlaySingleSFX(data.splatSound);
    }

    public Color GetSplatColor ()
    {
        return data.splatColor;
    }
}
