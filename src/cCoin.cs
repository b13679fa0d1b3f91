using UnityEngine;

/// <summary>
/// Exactly one of the three coin visuals is active after SetCoinValue: single when neither flag is
/// set, double when exactly one is set, quad when both are.
/// </summary>
public class cCoin : MonoBehaviour
{
    public GameObject m_SingleCoin;
    public GameObject m_DoubleCoin;
    public GameObject m_QuadCoin;
    public Animation m_Animation;

    private cMagnet m_ActiveMagnet;

    public void SetCoinValue(bool bDoubleCoins, bool bInvestorAbility, bool bSpawning = true)
    {
        bool bPlayCoinFx = false;

        //if neither event is active, enable single coins
        bool bActivateSingle = (!bDoubleCoins && !bInvestorAbility);
        if (m_SingleCoin.activeSelf != bActivateSingle)
        {
            // Flipping activeSelf sets the target state here, because the check above only passes
            // when they differ.
            m_SingleCoin.SetActive(!m_SingleCoin.activeSelf);
            bPlayCoinFx = true;
        }

        //if only one event is active, enable double coins
        bool bActivateDouble = ((bDoubleCoins && !bInvestorAbility) || (!bDoubleCoins && bInvestorAbility));
        if (m_DoubleCoin.activeSelf != bActivateDouble)
        {
            m_DoubleCoin.SetActive(!m_DoubleCoin.activeSelf);
            bPlayCoinFx = true;
        }

        //if both events are active, enable Quad power coins
        bool bActivateQuad = (bDoubleCoins && bInvestorAbility);
        if (m_QuadCoin.activeSelf != bActivateQuad)
        {
            m_QuadCoin.SetActive(!m_QuadCoin.activeSelf);
            bPlayCoinFx = true;
        }

        // The swap effect plays only when a visual actually changed and the coin is not being
        // spawned.
        if (!bSpawning && bPlayCoinFx)      // Don't do the effects for spawning coins
        {
            m_Animation.Play();
        }
    }

    // Call this when the coin has been picked up and is going to be released to the ObjectPool.
    public void Despawn()
    {
        // Deactivate the magnet if it's still active.
        DeactivateMagnet();

        // If the effect is still playing, stop it.
        if (m_Animation.isPlaying)
        {
            // Rewinding to time 0 and sampling before Stop leaves the coin on its first frame, not
            // frozen mid-effect.
            m_Animation[m_Animation.clip.name].time = 0;
            m_Animation.Sample();
            m_Animation.Stop();
        }
    }

    // Activates the magnet layer if we're within the proximity of the magnet.
    public void ActivateMagnet(cMagnet magnet)
    {
        m_ActiveMagnet = magnet;
        gameObject.layer = magnet.m_MagnetCoinLayerID;
    }

    // Reset the layer to the default Coins layer once we've exited the magnet's proximity or we've collected the coin.
    public void DeactivateMagnet()
    {
        // Resets the layer only when a magnet was set, so repeated calls are harmless.
        if (m_ActiveMagnet != null)
        {
            m_ActiveMagnet = null;
            gameObject.layer = cGlobalData.Layer_Coins;
        }
    }

    // Returns true if the coin's got a active magnet.
    public bool HasMagnet()
    {
        return (m_ActiveMagnet != null);
    }
}
