/*
 * Shows one mission row and handles collecting its rewards. SetInfo stores the mission, and
 * Refresh derives every visual from it. Before collection the row has a dark overlay and the
 * before-collect colour; after collection it shows a tick. The Collect button appears only for
 * completed, uncollected missions. Refresh also sets the progress text and slider value, stretches
 * an achievement prefab over the icon, and shows coin or gem icons with an amount. Collect asks
 * the mission to collect its gifts. On success it hides the reward visuals, plays effects, awards
 * XP derived from the coin and gem amounts, and runs Refresh again after three seconds.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class MissionSlotUI : MonoBehaviour
{

    public Image backGround;
    public Image darkLayer;

    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;

    public Slider progressSlider;

    public Image archivmentIcon;

   public GameObject coinIcon,gemIcon,tick;


    public Button collectButton;

    public TextMeshProUGUI rewardValue;

    public TextMeshProUGUI progressPersent;

    public Color afterCollect = Color.white, beforeCollect = Color.gray;



    MissionItem missionItem;

    public Animator xpAnimEffectEffect;

    public TextMeshProUGUI xpText;

    public bool aaa;
    private void Awake()
    {
        // When backGround is not assigned, the Image on this same object is used instead.
        if (backGround == null)
            backGround = GetComponent<Image>();
    }
    public void SetInfo(MissionItem missionItem)
    {
        this.missionItem = missionItem;
        // The icon's own Image is switched off. Achievement prefabs instantiated under it provide
        // the visual.
        archivmentIcon.enabled = false;

        Refresh();
    }

    void Refresh()
    {
        if (missionItem != null)
        {
            title.text = missionItem.title_en;
            desc.text = missionItem.description_en;




            // Only the slider's visibility follows showProgress. Its value and the percent text
            // are set below in every case.
            if (missionItem.showProgress)
            {
                progressSlider.gameObject.SetActive(true);
            }
            else
            {
                progressSlider.gameObject.SetActive(false);
            }

            // The overlay becomes fully transparent only once the gifts are collected. Until then
            // it is black at 0.6 alpha.
            if (missionItem.IsCompleted() && missionItem.IsCollectedGifts())
            {
                darkLayer.color = new Color(0, 0, 0, 0);

                backGround.color = afterCollect;
            }
            else
            {
                darkLayer.color = new Color(0, 0, 0, 0.6f);

                backGround.color = beforeCollect;
            }


            if (missionItem.IsCollectedGifts())
            {  
                tick.SetActive(true);
            }
            else
            {
                tick.SetActive(false);
            }


            if (missionItem.IsCompleted() && !missionItem.IsCollectedGifts())
                collectButton.gameObject.SetActive(true);
            else
                collectButton.gameObject.SetActive(false);


            progressSlider.value = missionItem.progress01;
            progressPersent.text = missionItem.progressString;



            coinIcon.SetActive( false);
            gemIcon.SetActive( false);

            // Achievement gifts add their prefab under archivmentIcon on every Refresh, in place of
            // the copy an earlier Refresh added (Collect calls Refresh again).
            foreach (Gift gift in missionItem.gifts)
            {
                int id;
                // TryParse guards against data that is not numeric. Such achievement gifts are
                // skipped without error.
                if (gift.type == GiftType.Achievement && int.TryParse(gift.GetData(), out id))
                {
                    AchivmentDataClass achievement = ShareResource.GetAchivmentWithId(id);


                    if (achievement != null)
                    {
                        if (achievement.ui_perfab != null)
                        {
                            foreach (Transform old in archivmentIcon.transform)
                                Destroy(old.gameObject);
                            GameObject ui = GameObject.Instantiate(achievement.ui_perfab);
                            ui.transform.parent = archivmentIcon.transform;
                            RectTransform uiRec = ui.GetComponent<RectTransform>();
                            // Anchors spanning 0 to 1, with zero sizeDelta and zero position, make
                            // the prefab fill the icon's rect exactly.
                            uiRec.anchorMin = Vector2.zero;
                            uiRec.anchorMax = Vector2.one;

                            uiRec.sizeDelta = Vector2.zero;
                            uiRec.anchoredPosition = Vector2.zero;

                            uiRec.localScale = Vector3.one;


                            UIAchivment achUi = ui.GetComponent<UIAchivment>();
                            if (achUi)
                            {
                                // The light effect is on only for achievements whose mission
                                // rewards have been collected.
                                if (missionItem.IsCompleted() && missionItem.IsCollectedGifts())
                                {
                                    achUi.LightEffect(true);
                                }
                                else
                                {
                                    achUi.LightEffect(false);

                                }
                            }


                        }

                    }


                }

            }


            if (!missionItem.IsCollectedGifts())
            {
                foreach (Gift gift in missionItem.gifts)
                {
                    if (gift.type == GiftType.Coin)
                    {
                        coinIcon.SetActive(true);
                    }

                    if (gift.type == GiftType.Gem)
                    {
                        gemIcon.SetActive(true);
                    }


                    // An achievement gift's data is its id, not an amount. With more than one other
                    // gift, the label ends up showing only the last one's amount.
                    if (gift.type != GiftType.Achievement)
                        rewardValue.text = gift.GetData();
                }
            }
            else
            {
                // Collected missions hide the amount label instead of showing a value.
                rewardValue.gameObject.SetActive(false);
            }



        }
    }
    void EarnXp(int count)
    {
        // For example, a count of 14 shows "+14 XP". The effect animator is moved onto this row
        // before the experience is reported.
        xpText.text = "+"+count+ " XP";
        xpAnimEffectEffect.Play("XpEffect");
        xpAnimEffectEffect.transform.position = transform.position;

            GameNetwork.AddExperience(count);
    }

    public void Collect()
    {
        if (missionItem != null)
         if(missionItem.CollectGifts())
            {
                collectButton.gameObject.SetActive(false);
                coinIcon.SetActive(false);
                gemIcon.SetActive(false);


                UICollectEffect.P.PlayEffect(tick.GetComponent<RectTransform>());
                AudioManager.PlayAudioFx(ShareResource.instance.achivmentUnlock, 0.7f, 1f, true, 0f);


                int xp = 0;
                foreach (Gift gift in missionItem.gifts)
                {


                    if (gift.type == GiftType.Coin)
                    {
                        // Integer division drops the remainder. For example, 1000 coins give 13 XP
                        // and 5 gems give 10, for a total of 23. Coin amounts below 75 add
                        // nothing.
                        xp += int.Parse(gift.GetData()) / 75;
                        UIResourceCollectManager.Make(coinIcon.transform, int.Parse(gift.GetData()), UIResourceCollectManager.Type.Coin);
                    }
                    else if (gift.type == GiftType.Gem)
                    {
                        xp += int.Parse(gift.GetData())*2;
                        UIResourceCollectManager.Make(coinIcon.transform, int.Parse(gift.GetData()), UIResourceCollectManager.Type.Gem);
                    }
                }

                EarnXp(xp);
                // The delay lets the effects play before Refresh re-evaluates the row. Refresh is
                // private and is reached here by name.
                Invoke("Refresh", 3f);
        }
    }


}
