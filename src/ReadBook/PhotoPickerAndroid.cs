/*
 * Keeps the finish and failure callbacks from the latest selection request; each new request
 * replaces the earlier pair.
 */
using System;
using LitJson;
using UnityEngine;

namespace ReadBook
{
    public class PhotoPickerAndroid : IPhotoPicker
    {

        private Action<string[]> mFinishAction;
        private Action<int> mFailAction;

        public void SeletePhoto(Action<string[]> finishAction, Action<int> failAction, bool multiselect)
        {
            mFinishAction = finishAction;
            mFailAction = failAction;
        }

        public void OnPhotoCallBack(JsonData data)
        {
        }
    }
}
