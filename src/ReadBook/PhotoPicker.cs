/*
 * Singleton that forwards photo selection requests and native callback data to an IPhotoPicker.
 * InitSingleton always creates a PhotoPickerAndroid for it.
 */
using System;
using SolreLor;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace ReadBook
{
    public class PhotoPicker : TSingleton<PhotoPicker>
    {
        private IPhotoPicker mPhotoPicker;

        protected override void InitSingleton()
        {
            mPhotoPicker = new PhotoPickerAndroid();
        }

        /// <summary>
        /// Multiple selection is the default. Nothing happens when no picker has been created.
        /// </summary>
        public void SeletePhotos(Action<string[]> finishAction, Action<int> failAction, bool multiselect = true)//默认多选
        {
            if (mPhotoPicker != null)
            {
                mPhotoPicker.SeletePhoto(finishAction, failAction, multiselect);
            }
        }

        public void OnPhotoCallBack(JsonData data)
        {
            // Null callback data is dropped here before reaching the picker.
            if (mPhotoPicker != null && data != null)
            {
                mPhotoPicker.OnPhotoCallBack(data);
            }
            
        }
    }
}
