/*
 * Animates a health bar towards each new blood value. OnUpdateBlood stops any running animation
 * and appends the value to a queue. Update takes the oldest queued value whenever m_isUpdate is
 * false and starts doUpdateBlood. That coroutine tweens from m_bloodCurrent to the target over
 * m_timeUpdateBlood seconds, calling updateBlood each step. m_isUpdate is the flag shared by all
 * three: it keeps queued values waiting until the current tween's time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BloodUI : MonoBehaviour
{
    [SerializeField] private Slider m_bloodSlider;
    [SerializeField] private Image m_bloodFill;
    private List<int> m_listUpdate;
    [SerializeField] private float m_timeUpdateBlood;
    [SerializeField] private bool m_isUpdate;
    [SerializeField] private int m_bloodCurrent;
    [SerializeField] private Color m_minBloodColor;
    [SerializeField] private Color m_maxBloodColor;

	void Awake ()
    {
        m_listUpdate = new List<int>();
        RegisterAction();
        gameObject.SetActive(false);
    }
	
    private void RegisterAction()
    {
        ApiSingleton<GameControl>.Api.OnUpdateBlood += OnUpdateBlood;
        ApiSingleton<GameControl>.Api.OnActiveBlood += OnActiveBlood;
        ApiSingleton<GameControl>.Api.onBackToLobby += onBackToLobby;
    }

    private void onBackToLobby()
    {
        gameObject.SetActive(false);
    }

    private void OnActiveBlood(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    private void OnUpdateBlood(int blood)
    {
        // Stopping the coroutine and tween here frees the queue at once, so the next tween begins
        // from wherever m_bloodCurrent was left.
        StopAllCoroutines();
        LeanTween.cancel(this.gameObject);
        m_isUpdate = false;
        m_listUpdate.Add(blood);
    }

	// Update is called once per frame
	void Update ()
    {
        if (!m_isUpdate && m_listUpdate.Count > 0)
        {
            int value = m_listUpdate[0];
            m_listUpdate.RemoveAt(0);
            StartCoroutine(doUpdateBlood(value));
        }
	}

    private IEnumerator doUpdateBlood(int value)
    {
        m_isUpdate = true;       
        LeanTween.value(this.gameObject, updateBlood, m_bloodCurrent, value, m_timeUpdateBlood);
        yield return new WaitForSeconds(m_timeUpdateBlood);
        m_isUpdate = false;
    }

    private void updateBlood(float value)
    {
        // Truncating to int means the stored value moves in whole points along the tween.
        m_bloodCurrent = (int)value;
        // Blood is read on a 0 to 100 scale, so 50 gives a slider value of 0.5.
        float ratioBlood = m_bloodCurrent / 100f;
        m_bloodSlider.value = ratioBlood;
        // The colour factor is reshaped: 0.5 becomes 0.2, 0.75 stays 0.75, 0.9 becomes 1, and
        // anything under 0.3 goes negative, which Color.Lerp clamps to the minimum colour.
        if (ratioBlood < 0.7f)
        {
            ratioBlood -= 0.3f;
        }else if (ratioBlood > 0.8f)
        {
            ratioBlood = 1;
        }
        m_bloodFill.color = Color.Lerp(m_minBloodColor, m_maxBloodColor, ratioBlood);
    }

}
