/*
 * Defines a serializable combat result event that pairs a unit with a servo skull. When handled,
 * it moves the skull's scene object onto the view position of the skull's safe tile, then posts a
 * finished message to the default combat view queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class ServoSkullActivatedEvent : BaseEvent, IResultEvent
    {
        public SHUnit Unit { get; private set; }
        public SHServoSkull ServoSkull { get; private set; }

        // SERIALIZATION

        protected ServoSkullActivatedEvent(SerializationInfo info, StreamingContext context) : base(info, context) {}

        // PUBLIC METHODS

        public ServoSkullActivatedEvent(SHUnit unit, SHServoSkull servoSkull)
        {
            Unit = unit;
            ServoSkull = servoSkull;
        }

        public override bool HandleEvent(IAction action)
        {
            // Unity runs a coroutine up to its first yield inside StartCoroutine, and Process
            // never yields before ending, so the move and the message both happen before true is
            // returned.
            GameManager.Instance.StartCoroutine(Process());
            return true;
        }

        // PRIVATE METHODS

        private IEnumerator Process()
        {
            CoroutineAnalyzer.RegisterCoroutineStart("ServoSkullActivatedEvent::Process()");

            var servoSkullUnit = UnitManager.GetInstance(ServoSkull.ObjectUnit);
            var endPos = ServoSkull.ObjectUnit.SafeTile.View.GetObjectPosition();
            // The position is set directly, so the skull jumps to the tile with no movement in
            // between.
            servoSkullUnit.transform.position = endPos;

            // The finished message is sent only after the position is set.
            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, this);
            yield break;
        }

    }
}
