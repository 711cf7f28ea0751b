/*
 * The event hub for one player's match. Callbacks are registered against GameEvent values and run
 * one after another, each returning a PR_Wait that the next one waits on. FireEvent puts an event
 * on a queue that the CheckEvents coroutine drains one event at a time, finishing each event's
 * callbacks before taking the next. FireEventNow starts the callbacks at once in their own
 * coroutine, beside the queue. Initialize must be called before anything queued will run, and it
 * also links the match back to this hub. enemyEvents lets effects reach the opponent's hub.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FieldEvents : MonoBehaviour {
    /// <summary>
    /// One queued firing; its wait is the one handed back to FireEvent's caller.
    /// </summary>
    public class QueuedEvent {
        public GameEvent gameEvent;
        public object args;
        public PR_Wait wait;
    }
    public Dictionary<GameEvent, List<System.Func<GameMatch, object, PR_Wait>>> eventRegistry = new Dictionary<GameEvent, List<System.Func<GameMatch, object, PR_Wait>>>();
    private Queue<QueuedEvent> eventQueue = new Queue<QueuedEvent>();
    /// <summary>
    /// Records only events taken from the queue, not those fired with FireEventNow, in the order
    /// they were processed.
    /// </summary>
    public List<GameEvent> log = new List<GameEvent>();
    public GameMatch match;
    public FieldEvents enemyEvents;
    public bool invertLaneIndex = false;
    /// <summary>
    /// Updated once per frame by CheckEvents to show the queue length after that frame's work.
    /// </summary>
    public int queueCount = 0;
    public bool isMe;

    /// <summary>
    /// This sets match.events so that callbacks receiving the match can reach this hub, and it
    /// starts the queue loop, which runs for the life of this component.
    /// </summary>
    public void Initialize(bool isMe, GameMatch match) {
        this.isMe = isMe;
        this.match = match;
        this.match.events = this;
        this.StartCoroutine(CheckEvents());
    }

    public IEnumerator CheckEvents() {
        while(true) {
            if(this.eventQueue.Count > 0) {
                QueuedEvent queuedEvent = this.eventQueue.Dequeue();
                this.log.Add(queuedEvent.gameEvent);
                // Yielding on the nested coroutine holds the queue until every callback of this
                // event has finished, so queued events never overlap each other.
                yield return StartCoroutine(this.FireEventCoroutine(queuedEvent.gameEvent, queuedEvent.args, queuedEvent.wait));
            }
            queueCount = this.eventQueue.Count;
            yield return 0;
        }
    }

    /// <summary>
    /// Registering the same delegate instance twice for one event has no effect, but the same
    /// delegate may be registered for several events.
    /// </summary>
    public void RegisterEvent(GameEvent gameEvent, System.Func<GameMatch, object, PR_Wait> callback) {
        if(this.eventRegistry.TryGetValue(gameEvent, out List<System.Func<GameMatch, object, PR_Wait>> callbacks)) {
            if(!callbacks.Contains(callback)) {
                callbacks.Add(callback);
            }
        }
        else {
            callbacks = new List<System.Func<GameMatch, object, PR_Wait>>();
            callbacks.Add(callback);
            this.eventRegistry.Add(gameEvent, callbacks);
        }
    }
    
    /// <summary>
    /// The callback is removed from every event it was registered for.
    /// </summary>
    public void UnRegisterEvent(System.Func<GameMatch, object, PR_Wait> callback) {
        foreach(List<System.Func<GameMatch, object, PR_Wait>> callbacks in eventRegistry.Values) {
            if(callbacks.Contains(callback)) {
                callbacks.Remove(callback);
            }
        }
    }

    /// <summary>
    /// The event's callbacks start in this same call, before it returns, and the returned wait
    /// completes when the last callback's wait has been yielded.
    /// </summary>
    public PR_Wait FireEventNow(GameEvent gameEvent, object args = null) {
        PR_Wait wait = new PR_Wait();
        this.StartCoroutine(FireEventCoroutine(gameEvent, args, wait));
        return wait;
    }

    /// <summary>
    /// The event runs only when CheckEvents reaches it, after everything queued before it; the
    /// returned wait tracks that later run.
    /// </summary>
    public PR_Wait FireEvent(GameEvent gameEvent, object args = null) {
        PR_Wait wait = new PR_Wait();
        this.eventQueue.Enqueue(new QueuedEvent() { gameEvent = gameEvent, args = args, wait = wait });
        return wait;
    }

    IEnumerator FireEventCoroutine(GameEvent gameEvent, object args, PR_Wait wait) {
        if(this.eventRegistry.TryGetValue(gameEvent, out List<System.Func<GameMatch, object, PR_Wait>> callbacks)){
            // The count is re-read on every step, so a callback registered for the same event
            // while it is firing also runs during this firing. The walk starts over after each
            // callback and skips those that ran, so one that unregisters itself skips no other.
            var ran = new List<System.Func<GameMatch, object, PR_Wait>>();
            for(var i = 0; i < callbacks.Count; i++) {
                if(!ran.Contains(callbacks[i])) {
                    ran.Add(callbacks[i]);
                    yield return callbacks[i](match, args);
                    i = -1;
                }
            }
        }
        // The wait completes even when no callbacks are registered, so callers never wait forever
        // on an event nobody listens to.
        wait.Done();
    }


    /// <summary>
    /// Only characters and buildings raise a play event, queued and not immediate; any other card
    /// type fires nothing.
    /// </summary>
    public void PlayCard(int fieldIndex, Card card) {
        if(card.CardType == CardType.CHARACTER) {
            this.FireEvent(GameEvent.CHARACTER_PLAYED, new CardPlayedArgs() { fieldIndex = fieldIndex, playedCard = card });
        }
        else if(card.CardType == CardType.BUILDING) {
            this.FireEvent(GameEvent.BUILDING_PLAYED, new CardPlayedArgs() { fieldIndex = fieldIndex, playedCard = card });
        }
    }
}


public class CardPlayedArgs : System.EventArgs {
    public FieldEvents fieldEvents;
    public Card playedCard;
    public int fieldIndex;
}


public class CharacterDestroyedArgs : System.EventArgs {
    public FieldEvents fieldEvents;
    public int fieldIndex;
}

/// <summary>
/// The first handler runs before the slots change, so this args object holds the moved card and
/// both indexes for it.
/// </summary>
public class CharacterMovedArgs : System.EventArgs {
    public Card movedCard;
    public int fromFieldIndex;
    public int toFieldIndex;
}


public class CharacterArgs : System.EventArgs {
    public Card character;
}


public class ProductionChangedArgs : System.EventArgs {
    public Field field;
}
