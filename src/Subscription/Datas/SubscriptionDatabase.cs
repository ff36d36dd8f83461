/*
 * An asset, made from the Data menu, that holds the list of subscription packages.
 */
using System.Collections.Generic;
using Subscription.Models;
using UnityEngine;

namespace Subscription.Datas
{
    [CreateAssetMenu(fileName = "Subscription Database", menuName = "Data/Subscription Database")]
    public class SubscriptionDatabase : ScriptableObject
    {
        public List<SubscriptionPackage> SubPackData;
    }
}
