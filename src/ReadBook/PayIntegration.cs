/*
 * Holds the course, GG id, price and name passed into a payment, plus a singleton payment entry
 * point whose ApplePayType constants label two channels.
 */
using System.ComponentModel.Design;
using SolreLor;
using UnityEngine;
using System;
using ReadBook;

namespace ReadBook
{
    /// <summary>
    /// WeXinPay keeps one of these and sends CoureID and GGId in its payment query.
    /// </summary>
    public class PayParam
    {
        public string CoureID;
        public string GGId;
        public string Price;
        public string Name;
    }

    public class PayIntegration : SolreLor.TSingleton<PayIntegration>
    {
        public class ApplePayType
        {
            public const string IAP = "apple";
            public const string H5 = "H5";
        }

        public void Init()
        {

        }

        public void Start(string prodcutId, PayParam payParam, Action<PayStatus> payResult)
        {
        }

        public void StartH5Pay(string prodcutId, Action<PayStatus> payResult)
        {

        }

        void StartIAP(string prodcutId, PayParam payParam, Action<PayStatus> payResult)
        {
           
        }

    }
}
