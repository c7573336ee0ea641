/*
 * Drives a UI Slider whose fill color is sampled from a Gradient at the slider's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{

    public Slider Slider;
    public Gradient Gradient;
    public Image Fill;

    public void SetHealth(float value)
    {
        Slider.value = value;
        // normalizedValue maps value into 0 to 1 between the slider's min and max, so 3 out of 10
        // samples the gradient at 0.3.
        Fill.color = Gradient.Evaluate(Slider.normalizedValue);
    }

    public void SetMaxHealth(float maxHealth)
    {
        Slider.maxValue = maxHealth;
        Slider.value = maxHealth;
        
        // A full bar always takes the gradient's end color.
        Fill.color = Gradient.Evaluate(1f);
    }

}
