/*
 * Moves a UI image to a random on-screen point every five seconds and keeps it across scene loads.
 * Each cycle fades the image out, moves it in the fade's completion callback, then fades it back
 * to a faint alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Logo在屏幕中不规则乱动;
/// 挂载对象：任意UImg对象;
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class FloatLogo : MonoBehaviour
{
    private System.Random random;
    private float logoWidth;
    private float logoHeigth;
    private Image Logo;
    private RectTransform rect;
    private CanvasGroup canvasGroup;
    private float screenWidth;
    private float screenHeight;

    void Awake()
    {
        DontDestroyOnLoad(this);
        rect = transform as RectTransform;
        Logo = GetComponent<Image>();
    }

    void Start()
    {
        // The fixed seed makes the sequence of positions the same on every run.
        random = new System.Random(1000);
        logoWidth = rect.sizeDelta.x * 0.5f;
        logoHeigth = rect.sizeDelta.y * 0.5f;
        StartCoroutine(Repeating());
        screenWidth = Screen.width * 0.5f;
        // These are read only in the fade callback, which first runs 0.3 s after the coroutine
        // starts, so setting them here is still in time.
        screenHeight = Screen.height * 0.5f;
    }

    #region 产生随机位置

    /// <summary>
    /// 返回一个随机位置，该点在屏幕上
    /// </summary>
    Vector2 GetRandomPosition()
    {
        float x = RandomRange(screenWidth * -1, screenWidth);
        float y = RandomRange(screenHeight * -1, screenHeight);
        // Example: a 1920 px wide screen gives 960 and a 200 px wide logo gives 100, so x is kept
        // within [-860, 860].
        x = Mathf.Clamp(x, screenWidth * -1 + logoWidth, screenWidth - logoWidth);
        y = Mathf.Clamp(y, screenHeight * -1 + logoHeigth, screenHeight - logoHeigth);
        return new Vector2(x, y);
    }

    IEnumerator Repeating()
    {
        while (true)
        {
            Logo.DOFade(0, 0.3f).OnComplete(() =>
            {
                transform.SetAsLastSibling();
                rect.anchoredPosition = GetRandomPosition();
                Logo.DOFade(0.2f, 0.3f);
            });
            yield return new WaitForSeconds(5);
        }
    }

    public float RandomRange(float min, float max)
    {
        return (float)(random.NextDouble() * (max - min) + min);
    }

    #endregion
}
