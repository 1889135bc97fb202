/// <summary>
/// The network role of one side, either Sender or Receiver.
/// </summary>
public enum NetworkState {
	Sender,
	Receiver
}
