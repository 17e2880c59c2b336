using UnityEngine;

/// <summary>
/// 瞄准信息组件
/// </summary>
public class UI_AIM_INFO : MonoBehaviour
{
    public Transform powerProgressTrans;//当前力度进度条
    public TextMesh powerValueText;     //力度值文本

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// 显示/隐藏
    /// </summary>
    public void Show(bool e)
    {
    }

    /// <summary>
    /// 设置力度
    /// </summary>
    /// <param name="val">力度（0-1）</param>
    public void SetPower(float val)
    {
        // Clamping keeps the bar from stretching past full width or going negative.
        powerProgressTrans.localScale = new Vector3(Mathf.Clamp01(val), 1, 1);  //设置进度条长度
        // The cast truncates, so 0.996 shows 99; only exactly 1 shows 100.
        powerValueText.text = ((int)(Mathf.Clamp01(val) * 100)).ToString();     //设置文本
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

}
