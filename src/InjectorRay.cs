/*
 * Draws a beam of zigs particles between Emitter and Target. Emit spawns them once and keeps the
 * particle array, Update repositions every particle each frame along the line with an optional
 * Perlin jitter, and StopEmit discards them so Emit can run again. Continuous emission is kept
 * off, so only this script places the particles.
 */
using UnityEngine;

public class InjectorRay : MonoBehaviour
{

    #region Field

    GameObject target;
    GameObject emitter;
    private Perlin noise;
    private float oneOverZigs;
    [HideInInspector]
    public Particle[] particles = null;
    [HideInInspector]
    public float[] particleSize = null;
    public int zigs = 100;
    public float speed = 1f;
    public float scale = 1f;

    private float time = 0.0f;
    private float timeCircle = 0.6f;
    private bool isReverse = false;

    public bool m_useNoise = true;

    #endregion

    public GameObject Target
    {
        set { target = value; }
        get { return target; }
    }
    public GameObject Emitter
    {
        set { emitter = value; }
        get { return emitter; }
    }

    void Start()
    {
        oneOverZigs = 1.0f / (float)zigs;

        particleEmitter.emit = false;
    }

    public void Emit()
    {
        // Runs only when no beam exists yet, so repeated calls while the beam is up do nothing.
        if (particleEmitter.emit == false && particles == null)
        {
            if (Target == null || Target.collider == null)
            {
                return;
            }

            oneOverZigs = 1.0f / (float)zigs;

            particleEmitter.Emit(zigs);
            particles = particleEmitter.particles;

            particleSize = new float[particles.Length];

            for (int i = 0; i < particles.Length; i++)
            {
                particleSize[i] = particles[i].size;
            }
        }
    }

    public void StopEmit()
    {
        particleEmitter.emit = false;
        particleEmitter.particles = null;
        particles = null;
    }

    void Update()
    {
        if (noise == null)
        {
            noise = new Perlin();
        }

        // Each axis gets a different rate, so the noise on X, Y and Z does not move in step.
        float timex = Time.time * speed * 0.1365143f;
        float timey = Time.time * speed * 1.21688f;
        float timez = Time.time * speed * 2.5564f;



        if (particles == null)
        {
            return;
        }

        // time ping-pongs between 0 and timeCircle (0.6 s), sliding the particles forward and then
        // back by up to one spacing.
        if (!isReverse)
        {
            time += Time.deltaTime;
            if (time > timeCircle)
            {
                time = timeCircle;
                isReverse = true;
            }
        }
        else
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                time = 0.0f;
                isReverse = false;
            }
        }

        if (Target == null || Target.collider == null || Emitter == null)
        {
            return;
        }


        for (int i = 0; i < particles.Length; i++)
        {
            // Particle i sits at fraction (i + time / timeCircle) / zigs of the way from the
            // emitter center to the target center; e.g. zigs 100, i 10, time 0.3 gives 0.105.
            Vector3 position = Vector3.Lerp((Emitter.collider) ? Emitter.collider.bounds.center : Emitter.transform.position, Target.collider.bounds.center, oneOverZigs * (float)i + oneOverZigs * time / timeCircle);
            Vector3 offset = Vector3.zero;
            if (m_useNoise == true)
            {
                offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z), noise.Noise(timey + position.x, timey + position.y, timey + position.z), noise.Noise(timez + position.x, timez + position.y, timez + position.z));
            }
            // The noise offset is weighted by i / zigs / 3: zero for the first particle and
            // largest near the target, so the beam stays pinned at its start.
            position += offset * scale * ((float)i * oneOverZigs) / 3.0f;

            particles[i].position = position;
            particles[i].color = Color.white;
            particles[i].energy = 1.0f;
        }
        particleEmitter.particles = particles;
    }
}
