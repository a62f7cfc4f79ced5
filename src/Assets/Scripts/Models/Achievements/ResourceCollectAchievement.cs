/*
 * Counts mined amounts of resources whose name list contains the template's Value. It listens to
 * resource-mining bus messages only while locked and unsubscribes once unlocked.
 */
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Tools.WorkWithFiles;
using System;
using System.Linq;
using UnityEngine;

namespace Models.Achievements
{
    public class ResourceCollectAchievement : BaseAchievement, ISubscriber
    {
        public ResourceCollectAchievement(AchievementTemplate achievement, AchievementsController achievementsController, JSONObject json = null) : base(achievement, achievementsController, json)
        {
            // An achievement loaded as already unlocked never subscribes.
            if (!Unlocked)
                EventBus.Instance.Subscribe(Topic.OnResourceMining, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage != null)
            {
                // Messages on the OnResourceMining topic are expected to be ResourceMiningMessage;
                // for any other type the as-cast gives null.
                var msg = baseMessage as ResourceMiningMessage;
                if (msg.ItemResource.Names.Contains(AchievementTemplate.Value))
                {
                    Increment(msg.Amount);
                }
            }
        }

        protected override void OnUnlock()
        {
            EventBus.Instance.Unsubscribe(Topic.OnResourceMining, this);
        }
    }
}
