/*
 * Drives one block node's look: its color or sprite, the pulse and orbiting sparkles while
 * selected, and the particle bursts on landing, sliding and exploding. LoadSprite sets things up
 * and disables the component, and OnSelect re-enables it only while the CollapseNode on the same
 * object is selected, so Update animates just then. Each particle effect is tinted with
 * blockColor.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CollapseNodeUIController : MonoBehaviour {
    public BlockModel blockModel;
    public Color blockColor;
    public CollapseNode collapseNode;

    public GameObject ExplodeParticlePrefab;
    public GameObject SparkDownParticlePrefab;
    public GameObject SparkSideParticlePrefab;

    public Image imageSprite;
    public bool isSelected;

    /// <summary>
    /// Per-node speed factor from 1 to 2 for the selected shimmer; set only when a sprite is
    /// loaded.
    /// </summary>
    float rndTint;

    public GameObject highlightParticle1;
    public GameObject highlightParticle2;
    Vector3[] highlightPath;

    void Awake () {
        collapseNode = GetComponent<CollapseNode>();
        imageSprite = GetComponent<Image>();

        // Corners of a unit square at z -0.25, in clockwise order, that the two highlight
        // particles travel around.
        highlightPath = new Vector3[4];
        highlightPath[0] = new Vector3(0.5f, 0.5f, -0.25f);
        highlightPath[1] = new Vector3(0.5f, -0.5f, -0.25f);
        highlightPath[2] = new Vector3(-0.5f, -0.5f, -0.25f);
        highlightPath[3] = new Vector3(-0.5f, 0.5f, -0.25f);
    }

    public void LoadSprite(BlockModel _blockModel, Color _blockColor) {
        blockModel = _blockModel;
        blockColor = _blockColor;

        // Id 0 asks the model for a random sprite.
        BlockSprite sprite = blockModel.GetBlockSprite(0);

        // With no sprite, the color comes from the model id: (id % 6) + 1 is split into binary r,
        // g, b bits, and each step of id / 6 lowers brightness by half. Id 0 gives colors 1, which
        // is blue; id 7 gives colors 2, which is green at half brightness.
        if (sprite.sprite == null) {

            int id = _blockModel.id;
            int colors = id % 6;
            colors++;
            int r = colors / 4;
            int g = (colors - r * 4) / 2;
            int b = (colors - r * 4 - g * 2);

            float bright = 1f - (0.5f * (id / 6));
            imageSprite.color = new Color(r * bright, g * bright, b * bright, 1f);
        }
        else
        {
            rndTint = 1 + Random.value;
            imageSprite.color = this.blockColor;
            imageSprite.sprite = sprite.sprite;
        }

        // Each highlight object needs a child named Sparkles with a ParticleSystem.
        ParticleSystem psi1 = highlightParticle1.transform.FindChild("Sparkles").GetComponent<ParticleSystem>();
        psi1.startColor = this.blockColor;
        ParticleSystem psi2 = highlightParticle2.transform.FindChild("Sparkles").GetComponent<ParticleSystem>();
        psi2.startColor = this.blockColor;

        highlightParticle1.SetActive(false);
        highlightParticle2.SetActive(false);

        // Disabled so Update does nothing until OnSelect selects the node.
        this.enabled = false;
    }

    void Update() {
        if (imageSprite.sprite != null && isSelected == true) {
            float alpha = 1f;
            // alpha swings between -1 and 1, and each channel is shifted 10% toward it, giving a
            // shimmer.
            alpha = Mathf.Sin(Time.time * rndTint * 1f);

            float pulse = 1;

            float range = 0.10f;

            if (isSelected) {
                // Opacity pulses between 0.25 and 0.75.
                pulse = 0.5f + Mathf.Sin(Time.time * 20) * 0.25f;

                // val cycles from 0 to 4 at three units per second; each whole unit is one square
                // edge and the fraction is the position along it (val % (int)val, e.g. 2.6 % 2 =
                // 0.6). The second particle runs two edges ahead, on the opposite corner.
                float val = ((Time.time + rndTint) * 3f) % 4f;

                if (val < 1) {
                    highlightParticle1.transform.localPosition = Vector3.Lerp(highlightPath[0], highlightPath[1], val);
                    highlightParticle2.transform.localPosition = Vector3.Lerp(highlightPath[2], highlightPath[3], val);
                }
                else if (val < 2) {
                    highlightParticle1.transform.localPosition = Vector3.Lerp(highlightPath[1], highlightPath[2], val % (int)val);
                    highlightParticle2.transform.localPosition = Vector3.Lerp(highlightPath[3], highlightPath[0], val % (int)val);
                }
                else if (val < 3) {
                    highlightParticle1.transform.localPosition = Vector3.Lerp(highlightPath[2], highlightPath[3], val % (int)val);
                    highlightParticle2.transform.localPosition = Vector3.Lerp(highlightPath[0], highlightPath[1], val % (int)val);
                }
                else if (val < 4) {
                    highlightParticle1.transform.localPosition = Vector3.Lerp(highlightPath[3], highlightPath[0], val % (int)val);
                    highlightParticle2.transform.localPosition = Vector3.Lerp(highlightPath[1], highlightPath[2], val % (int)val);
                }
            }

            Color col = this.blockColor;
            col.r = (col.r * (1 - range) + range * alpha);
            col.g = (col.g * (1 - range) + range * alpha);
            col.b = (col.b * (1 - range) + range * alpha);
            col.a = pulse;
            imageSprite.color = col;
        }
    }

    public void SparkDown () {
        // Spawned offset down and along z from the node, tinted, and destroyed after one second.
        GameObject spark = Instantiate(SparkDownParticlePrefab, transform.position - new Vector3(0, 0.5f, 0.5f), Quaternion.identity) as GameObject;
        ParticleSystem psi = spark.transform.FindChild("Sparkles").GetComponent<ParticleSystem>();
        psi.startColor = this.blockColor;
        spark.SetActive(true);
        GameObject.Destroy(spark, 1f);
    }

    public void SparkSide () {
        GameObject spark = Instantiate(SparkSideParticlePrefab, transform.position - new Vector3(0, 0, 0.5f), Quaternion.identity) as GameObject;
        ParticleSystem psi = spark.transform.FindChild("Sparkles").GetComponent<ParticleSystem>();
        psi.startColor = this.blockColor;
        spark.SetActive(true);
        GameObject.Destroy(spark, 1f);
    }

    public void OnSelect() {
        // Mirrors CollapseNode.isSelected; on deselect the plain blockColor is restored because
        // Update had been overwriting the image color.
        isSelected = collapseNode.isSelected;
        if (isSelected == true) {
            highlightParticle1.SetActive(true);
            highlightParticle2.SetActive(true);

        }
        else {
            imageSprite.color = this.blockColor;

            highlightParticle1.SetActive(false);
            highlightParticle2.SetActive(false);

        }

        this.enabled = isSelected;
    }

    public void OnExplode() {
        // Tints both the root particle system and its Sparkles child, then destroys the effect
        // after one second.
        GameObject explode = Instantiate(ExplodeParticlePrefab, transform.position - new Vector3(0, 0, 1f), Quaternion.identity) as GameObject;

        ParticleSystem psi = explode.transform.FindChild("Sparkles").GetComponent<ParticleSystem>();
        psi.startColor = this.blockColor;
        
        ParticleSystem psi2 = explode.GetComponent<ParticleSystem>();
        psi2.startColor = this.blockColor;

        explode.SetActive(true);
        Destroy(explode, 1f);
    }
}
