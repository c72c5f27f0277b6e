using System.Collections.Generic;

/// <summary>
/// The method a state runs on every Update while it is current, or that a transition runs as it
/// leaves one state or enters the next.
/// </summary>
public delegate void SMDelegate();

/// <summary>
/// Named states, each with the method Update runs while it is current, and transitions fired by
/// trigger names. A trigger with no transition from the current state is ignored, so an event that
/// comes twice (a second hit after dying) changes nothing.
/// </summary>
public class StateMachine
{
	private class Transition
	{
		public string to;
		public SMDelegate onLeave;
		public SMDelegate onEnter;
	}

	private readonly Dictionary<string, State> states = new Dictionary<string, State>();
	/// <summary>Keyed by the state the transition leaves and its trigger.</summary>
	private readonly Dictionary<KeyValuePair<string, string>, Transition> transitions = new Dictionary<KeyValuePair<string, string>, Transition>();
	private State current;

	public string CurrentState
	{
		get { return current != null ? current.name : null; }
	}

	public void CreateState(string name, SMDelegate onUpdate)
	{
		State state = new State(name);
		state.onUpdate = onUpdate;
		states[name] = state;
	}

	public void CreateTransition(string from, string to, string trigger, SMDelegate onLeave, SMDelegate onEnter)
	{
		Transition transition = new Transition();
		transition.to = to;
		transition.onLeave = onLeave;
		transition.onEnter = onEnter;
		transitions[new KeyValuePair<string, string>(from, trigger)] = transition;
	}

	/// <summary>Goes straight to the state, running no transition.</summary>
	public void SetCurrentState(string name)
	{
		current = states[name];
	}

	public void Update()
	{
		if (current != null && current.onUpdate != null)
		{
			current.onUpdate();
		}
	}

	public void ProcessTriggerEvent(string trigger)
	{
		Transition transition;
		if (current == null || !transitions.TryGetValue(new KeyValuePair<string, string>(current.name, trigger), out transition))
		{
			return;
		}
		if (transition.onLeave != null)
		{
			transition.onLeave();
		}
		current = states[transition.to];
		if (transition.onEnter != null)
		{
			transition.onEnter();
		}
	}
}
