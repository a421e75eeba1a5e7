/*
 * Achievement state holding an ArrayList named CATRecepients, empty on a new instance. The setter
 * is private, so callers add to the list itself rather than replace it.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;

namespace Game.Model.Achievements
{
    [Serializable]
    public class ClawsData : AchievementData
    {
        protected ClawsData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public ClawsData()
        {
            CATRecepients = new ArrayList();
        }

        public ArrayList CATRecepients { get; private set; }
    }
}
