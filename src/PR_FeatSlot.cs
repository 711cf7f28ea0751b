/*
 * Spawns and animates the feat card for one lane. The card is created at the shared spawn point
 * and flies to the top details position for 1.4 s. It then crossfades to its center layout while
 * returning to this slot and shrinking to FEAT_SCALE over 0.8 s. The returned wait resolves with
 * the Feat when that shrink ends.
 */
using UnityEngine;

public class PR_FeatSlot : MonoBehaviour {
    public PR_Feat prFeat;
    public int laneIndex;

    public PR_Wait<Feat> Fill(FieldEvents myEvents, int costIncrementMultiplier = 0) {
        PR_Wait<Feat> wait = new PR_Wait<Feat>();
        GameObject featObject = Instantiate(PR_Core.instance.FeatPrefab, this.transform);
        featObject.transform.position = PR_Core.instance.featSpawnTransform.position;
        prFeat = featObject.GetComponent<PR_Feat>();
        Feat feat = prFeat.Initialize(this.laneIndex, costIncrementMultiplier);
        PR_Audio.Instance.PlaySFXOnce(PR_SFX.ACTIVATE_ABILITY);
        LeanTween.move(featObject.gameObject, PR_Core.instance.topDetailsTransform.position, 1.4f).setEaseOutQuart();
        LeanTween.scale(featObject.gameObject, PR_Core.instance.topDetailsTransform.localScale, 1.4f).setEaseOutQuart().setOnComplete(() => {
            prFeat.TransitionToCenter(0.8f);

            LeanTween.moveLocal(featObject.gameObject, Vector3.zero, 0.8f).setEaseInQuart().setOnComplete(() => {
                prFeat.featState = PR_FeatState.IN_GAME;
            });
            LeanTween.scale(featObject.gameObject, PR_Feat.FEAT_SCALE, 0.8f).setEaseInQuart().setOnComplete(() => {
                wait.Done(feat);
                PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLACE_BUILDING);
            });
        });

        // The match records the feat as soon as Fill is called, before any of the animation has
        // run.
        myEvents.match.center.feats[laneIndex] = feat;
        return wait;
    }
}
