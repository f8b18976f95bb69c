/*
 * Init must run before Update with a positive interval, since the slider is written every frame.
 * For example, interval 2 makes the slider show elapsed/2, and OnFire runs once elapsed passes 2,
 * after which elapsed restarts at 0.
 */
using UnityEngine;

/// <summary>
/// 주어진 interval로 특정 액션을 반복적으로 수행하는 객체이다.
/// </summary>
public abstract class BRANELORInterval_Activity : MonoBehaviour
{
    #region variables
    public float interval;          //발동 주기
    public float elapsed;           //경과 시간
    
    UISlider slider;
    #endregion

    public void Init(int interval, UISlider slider)
    {
        this.interval = interval;
        this.slider = slider;
    }
    
    void Update()
    {
        //발동 주기가 0보다 큰경우에만 동작한다.
        if (interval > 0f)
        {
            elapsed += Time.deltaTime;

            if (elapsed > interval)
            {
                elapsed = 0f;
                OnFire();
            }

            slider.sliderValue = (elapsed / interval);
        }
    }

    protected abstract void OnFire();
}
