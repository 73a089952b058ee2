using UnityEngine;

public class AutoDestruckParticle : MonoBehaviour
{
    private ParticleSystem particleSystem;
    // Start is called before the first frame update
    void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // IsAlive turns false only after every particle has died, so the object removes itself
        // then.
        if (!particleSystem.IsAlive())
        {
            Destroy(this.gameObject);
        }
    }
}
