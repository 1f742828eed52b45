/*
 * Relays each of five gesture kinds to its own injected signal, passing the gesture on unchanged.
 * Listeners can then react to gestures without holding a reference to this view.
 */
namespace TabTale.Zenmenia
{
	public class GameGestureView : GameView
	{
		[Inject]
		public TapGestureSignal tapGestureSignal { get; set; }

		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }

		[Inject]
		public PinchGestureSignal pinchGestureSignal { get; set; }

		[Inject]
		public SwipeGestureSignal swipeGestureSignal { get; set; }

		[Inject]
		public TwoFingerDragGestureSignal twoFingerDragGestureSignal { get; set; }

		/// <summary>
		/// Each handler only dispatches; nothing is filtered or stored here.
		/// </summary>
		void OnTap(TapGesture gesture)
		{
			tapGestureSignal.Dispatch(gesture);
		}

		void OnDrag(DragGesture gesture)
		{
			dragGestureSignal.Dispatch(gesture);
		}

		void OnPinch(PinchGesture gesture)
		{
			pinchGestureSignal.Dispatch(gesture);
		}

		void OnSwipe(SwipeGesture gesture)
		{
			swipeGestureSignal.Dispatch(gesture);
		}

		void OnTwoFingerDrag(TwoFingerDragGesture gesture)
		{
			twoFingerDragGestureSignal.Dispatch(gesture);
		}
	}
}
