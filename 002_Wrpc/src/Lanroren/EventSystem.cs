/*
 * Routes change callbacks to components by path string. Subscribers register per pattern in a
 * wrapper. For the first subscription to a pattern, a forwarding delegate is created that reads
 * the wrapper at call time, and AddEventToComponent adds that delegate to a component's OnChanged.
 * Later subscribe or unsubscribe calls therefore reach components that are already hooked.
 */
using System;
using System.Collections.Generic;

namespace Lanroren
{
    public class EventSystem
    {
        public Action<IEntity> OnEntityCreated;
        
        public Action<IEntity> OnEntityDestroyed;

        private class ActionWrapper
        {
            public Action<IComponent> Action;
        }

        private Dictionary<string, ActionWrapper> callbacks = new Dictionary<string, ActionWrapper>();
        private Dictionary<string, Action<IComponent>> callbacksHolder = new Dictionary<string, Action<IComponent>>();

        public EventSystem()
        {

        }

        public void SubscribeEvent(IPattern pattern, Action<IComponent> callback)
        {
            string pathPattern = pattern.Pattern;

            ActionWrapper hook;
            if (!callbacks.TryGetValue(pathPattern, out hook))
            {
                hook = new ActionWrapper();
                callbacks[pathPattern] = hook;
            }

            hook.Action += callback;

            Action<IComponent> holder;
            if (!callbacksHolder.TryGetValue(pathPattern, out holder))
            {
                // Captures the wrapper, which is never replaced for its pattern, so the forwarder
                // always calls the current handlers.
                callbacksHolder[pathPattern] = (c) =>
                {
                    if (hook.Action != null)
                        hook.Action(c);

                };
            }
        }

        public void UnsubscribeEvent(IPattern pattern, Action<IComponent> callback)
        {
            // The pattern must have been subscribed before; the indexer throws
            // KeyNotFoundException otherwise.
            callbacks[pattern.Pattern].Action -= callback;
        }

        public void AddEventToComponent(string pattern, IComponent c)
        {
            Action<IComponent> action;
            // Lookup is by exact string, so a component whose path has no subscriber gets no hook.
            if (callbacksHolder.TryGetValue(pattern, out action))
            {
                c.OnChanged += action;
            }
        }

        public void RemoveEventFromComponent(string pattern, IComponent c)
        {
            Action<IComponent> action;
            if (callbacksHolder.TryGetValue(pattern, out action))
            {
                c.OnChanged -= action;
            }
        }
    }
}
