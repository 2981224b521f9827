/*
 * Fills a technical diagnosis sheet with five bars, one each for engine, spark, lent, tire and
 * body. Each bar has a fill Image that shows its current value. Each bar also has a max Image
 * whose width shows the highest level that part can reach.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechDiagnosisPaper : MonoBehaviour 
{
    public Image engineBar;
    public Image sparkBar;
    public Image lentBar;
    public Image tireBar;
    public Image bodyBar;
    public Image engineBarMax;
    public Image sparkBarMax;
    public Image lentBarMax;
    public Image tireBarMax;
    public Image bodyBarMax;

    /// <summary>
    /// This is the width in pixels that a max bar gets at 100 percent.
    /// </summary>
    const float Rect_With_BarMax = 200;

    public void FillPaper(TechDiagnosisParams techDiagParams)
    {
        // The fill is percent times factor. Unity clamps fillAmount to the range 0 to 1, so any
        // product above 1 draws a full bar.
        engineBar.fillAmount = techDiagParams.EnginePercent*techDiagParams.EngineFactor;
        sparkBar.fillAmount = techDiagParams.SparkPercent*techDiagParams.SparkFactor;
        lentBar.fillAmount = techDiagParams.LentPercent*techDiagParams.LentFactor;
        tireBar.fillAmount = techDiagParams.TirePercent*techDiagParams.TireFactor;
        bodyBar.fillAmount = techDiagParams.BodyPercent*techDiagParams.BodyFactor; 

        // Four extra pixels are added to every max bar, so a max of 0 still has a visible width of
        // 4. A max of 0.75 gives 200 × 0.75 + 4 = 154 pixels.
        float fixedPix = 4;
        float fillPix = Rect_With_BarMax * techDiagParams.EngineMaxPercent;
        engineBarMax.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fillPix + fixedPix);

        fillPix = Rect_With_BarMax * techDiagParams.SparkMaxPercent;
        sparkBarMax.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fillPix + fixedPix);

        fillPix = Rect_With_BarMax * techDiagParams.LentMaxPercent;
        lentBarMax.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fillPix + fixedPix);

        fillPix = Rect_With_BarMax * techDiagParams.TireMaxPercent;
        tireBarMax.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fillPix + fixedPix);

        fillPix = Rect_With_BarMax * techDiagParams.BodyMaxPercent;
        bodyBarMax.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fillPix + fixedPix);
    }
}
