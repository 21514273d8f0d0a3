/*
 * Three-toggle picker for FD, SD and HD that reports user choices through onValueChanged.
 * EnsureResolution disables each toggle whose stream URL is empty. SelectTo moves the selection
 * from code without firing the callback. SetPos shifts the panel vertically and keeps the x
 * position saved in InitUI.
 */
using System;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class VideoPlayerResolutionChoise:VideoPlayerComp
    {
        ToggleGroup mGroup;
        Toggle mTogFD;
        Toggle mTogSD;
        Toggle mTogHD;
        public Action<VideoResolution> onValueChanged;

        /// <summary>
        /// Guard raised by SelectTo so that toggle events caused by code are not reported as user
        /// choices.
        /// </summary>
        bool mIsSetting;

        Vector2 mPos;
        RectTransform rectTransform;

        /// <summary>
        /// Only anchoredPosition.y changes; x comes from mPos, which is captured in InitUI, so
        /// InitUI must run first.
        /// </summary>
        public void SetPos(bool isSkin)
        {
            if(isSkin)
            {
                rectTransform.anchoredPosition = new Vector2(mPos.x, 290);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(mPos.x, 190);
            }
            
        }

        protected override void InitUI()
        {
            base.InitUI();
            rectTransform = transform as RectTransform;
            mGroup = transform.GetComponent<ToggleGroup>();
            mTogFD = GetComponent<Toggle>("FDTog");
            mTogSD = GetComponent<Toggle>("SDTog");
            mTogHD = GetComponent<Toggle>("HDTog");            
            mTogFD.onValueChanged.AddListener((isOn)=>
            {
                OnValueChanged(isOn, VideoResolution.FD);
            });
            mTogSD.onValueChanged.AddListener((isOn) =>
            {
                OnValueChanged(isOn, VideoResolution.SD);
            });
            mTogHD.onValueChanged.AddListener((isOn) =>
            {
                OnValueChanged(isOn, VideoResolution.HD);
            });
            mPos = rectTransform.anchoredPosition;
            mIsSetting = false;
        }

        public void EnsureResolution( WSVodUrl vodUrl)
        {
            mTogFD.interactable = !string.IsNullOrEmpty(VideoPlayerWindow.GetResolutionUrl(VideoResolution.FD, vodUrl));
            mTogSD.interactable = !string.IsNullOrEmpty(VideoPlayerWindow.GetResolutionUrl(VideoResolution.SD, vodUrl));
            mTogHD.interactable = !string.IsNullOrEmpty(VideoPlayerWindow.GetResolutionUrl(VideoResolution.HD, vodUrl));
        }

        public void SelectTo(VideoResolution type)
        {
            mIsSetting = true;
            // SetAllTogglesOff(true) sends off-events, and mIsSetting swallows them along with the
            // following on-event. A type other than FD, SD or HD leaves every toggle off.
            mGroup.SetAllTogglesOff(true);
            if (type == VideoResolution.FD)
            {
                mTogFD.isOn = true;
            }
            else if (type == VideoResolution.SD)
            {
                mTogSD.isOn = true;
            }
            if (type == VideoResolution.HD)
            {                
                mTogHD.isOn = true;
            }
            mIsSetting = false;
        }

        void OnValueChanged(bool isOn, VideoResolution type)
        {
            if (mIsSetting)
            {
                return;
            }
            // Only the toggle that turns on reports. The paired off-event from the previously
            // selected toggle is ignored, so one click yields one callback.
            if (isOn)
            {
                onValueChanged?.Invoke(type);
            } 
        }
    }
}
