/*
 * Accumulates charge while powered and drains it otherwise, showing the level as one of the charge
 * sprites and reporting power while any charge remains.
 */
using UnityEngine;

public class Battery : GetPower
{
    [SerializeField] private Sprite[] chargeSprites;
    [SerializeField] private float chargeRate;
    [SerializeField] private float decayRate;
    private SpriteRenderer spriteRenderer;
    bool charging;
    public float charge;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    public override void SetPower(bool power)
    {
        charging = power;
    }
    private void Update()
    {
        if(charging)
        {
            charge+=chargeRate*Time.deltaTime;
        }
        else
        {
            charge-=decayRate*Time.deltaTime;
        }
        // Clamping keeps charge usable as an index into chargeSprites.
        charge = Mathf.Clamp(charge,0,chargeSprites.Length-1);
        // Ceil rounds any fractional charge up, so 0.2 shows sprite 1 and only exactly zero shows
        // sprite 0.
        spriteRenderer.sprite=chargeSprites[(int)Mathf.Ceil(charge)];
        powered=charge>0;
    }
}
