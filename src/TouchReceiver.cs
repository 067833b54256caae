public enum TouchReceiver
{
	kTouchReceiverNone,
	kTouchReceiverCharacter,
	kTouchReceiverTable
}
