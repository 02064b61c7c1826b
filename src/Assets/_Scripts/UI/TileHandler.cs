/*
 * Offsets a tile vertically from its starting position using two AnimHandlers. The spawn curve is
 * scaled by 10 and negated while rewinding or at rest, and the select curve is added unscaled.
 * Despawn rewinds the spawn animation, and the tile destroys itself once that rewind finishes.
 */
using UnityEngine;

public class TileHandler : MonoBehaviour
{
    public AnimHandler spawnAnim, selectAnim;

    Vector3 defaultPos;

    void Start()
    {
        defaultPos = transform.position;
        spawnAnim.Start();
        selectAnim.Start();
        // Applies the animation offset immediately rather than waiting for the first frame.
        Update();
    }

    void Update()
    {
        float yOff = 0;

        spawnAnim.Update();
        if (spawnAnim.looped) {
            Destroy(gameObject);
            return;
        }
        yOff += spawnAnim.Evaluate() * 10;
        if (spawnAnim.state == State.DEACTING || spawnAnim.state == State.REST)
            yOff = -yOff;

        selectAnim.Update();
        yOff += selectAnim.Evaluate();

        transform.position = defaultPos + new Vector3(0, yOff, 0);
    }

    public void Activate()
    {
        selectAnim.state = State.ACTING;
    }

    public void Deactivate()
    {
        selectAnim.state = State.DEACTING;
    }

    public void Despawn()
    {
        spawnAnim.state = State.DEACTING;
    }
}
