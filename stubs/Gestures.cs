// Stand-in for the FingerGestures library's gesture types, filled by the host and handed to the game.
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended, Finished = Ended }

public class Gesture
{
	public Vector2 Position;
}

public class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture {}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove;
}

public class TwoFingerDragGesture : ContinuousGesture {}

public class PinchGesture : ContinuousGesture
{
	public float Delta;
}

public class SwipeGesture : Gesture {}

/// <summary>The recognizers' delivery: a gesture goes out as the message On + its kind (OnTap, OnDrag, ...).</summary>
public static class FingerGestures
{
	public static void Deliver(Gesture gesture)
	{
		EngineHost.SendMessageToAll("On" + gesture.GetType().Name.Replace("Gesture", ""), gesture);
	}
}
