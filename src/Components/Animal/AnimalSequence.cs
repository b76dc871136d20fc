/*
 * Chains AnimalBase entries so they play one after another. Each appended entry gets an
 * after-action that calls Play on its sequence, and Play dequeues and starts the next entry, so
 * finishing one starts the next until the queue is empty. Entries are consumed as they play, so a
 * finished sequence must be filled again to replay.
 */
using System;
using UnityEngine;

namespace Components.Animal
{
    public class AnimalSequence
    {
        public System.Collections.Generic.Queue<AnimalBase> Sequence { get; set; }

        public AnimalSequence()
        {
            this.Sequence = new System.Collections.Generic.Queue<AnimalBase>();
        }

        /// <summary>
        /// The hook captures inSequence. Example: append A and B, then Play; A starts, A's hook
        /// starts B, and B's hook finds the queue empty and stops.
        /// </summary>
        internal static AnimalSequence DoInsert(AnimalSequence inSequence, AnimalBase animal)
        {
            animal.SetAfterAction(delegate
            {
                inSequence.Play();
            });
            inSequence.Sequence.Enqueue(animal);
            return inSequence;
        }

        /// <summary>
        /// Exceptions are logged so one failing Stop doesn't skip the remaining entries.
        /// </summary>
        internal static AnimalSequence Reset(AnimalSequence inSequence)
        {
            foreach(AnimalBase ani in inSequence.Sequence)
            {
                try
                {
                    ani.Stop();
                } catch (Exception e)
                {
                    Debug.Log(e);
                }
            }
            inSequence.Sequence.Clear();
            return inSequence;
        }

        public AnimalSequence Play()
        {
            if (this.Sequence.Count > 0)
            {
                this.Sequence.Dequeue().Play();
            }
            return this;
        }
    }

    public static class AnimalSettingsExtensions
    {
        public static AnimalSequence Append(this AnimalSequence s, AnimalBase animal)
        {
            return AnimalSequence.DoInsert(s, animal);
        }

        public static AnimalSequence Reset(this AnimalSequence s)
        {
            return AnimalSequence.Reset(s);
        }

        public static AnimalSequence AppendAction(this AnimalSequence s, System.Action<float> action, float duration = 1f)
        {
            AnimalBase ani = new AnimalBase();
            ani.m_fTotalTime = duration;
            ani.SetCurrentAction(action);
            return AnimalSequence.DoInsert(s, ani);
        }
    }
}
