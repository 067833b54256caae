// Stand-in for ParentalLockUnity, the maker's parental gate that Shop drives: Show puts up a new random
// challenge of three digits, spelled as words in the gate's Text; digit buttons call EnterDigit; when as many
// digits as asked are in, the right ones give Success and wrong ones Failure; Shake shakes the gate and then
// reports ShakingFinished; the close button calls Close (Cancelled).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ParentalLockUnity : MonoBehaviour
{
    public enum State { Showing, Failure, Success, Cancelled, ShakingFinished }

    public interface IStateChangeListener
    {
        void ParentalLockAfterStateChange(State from, State to);
    }

    static readonly string[] Words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
    const int DigitCount = 3;

    public IStateChangeListener StateChangeListener;
    public State CurrentState { get; private set; } = State.Cancelled;

    readonly List<int> expected = new List<int>();
    readonly List<int> entered = new List<int>();

    public void Show()
    {
        gameObject.SetActive(true);
        expected.Clear();
        entered.Clear();
        for (int i = 0; i < DigitCount; i++) expected.Add(Random.Range(0, 10));
        string challenge = "Enter: " + string.Join(" ", expected.ConvertAll(d => Words[d]));
        Text text = GetComponentInChildren<Text>();
        if (text != null) text.text = challenge;
        Engine.Log("parental gate: " + challenge);
        ChangeState(State.Showing);
    }

    public void Hide() => gameObject.SetActive(false);

    public void ResetDigits() => entered.Clear();

    public void EnterDigit(int digit)
    {
        if (CurrentState != State.Showing || entered.Count >= expected.Count) return;
        entered.Add(digit);
        if (entered.Count < expected.Count) return;
        bool right = entered.SequenceEqual(expected);
        Engine.Log("parental gate: " + (right ? "right answer" : "wrong answer"));
        ChangeState(right ? State.Success : State.Failure);
    }

    public void Close()
    {
        if (CurrentState == State.Showing) ChangeState(State.Cancelled);
    }

    public void Shake() => StartCoroutine(Shaking());

    IEnumerator Shaking()
    {
        const float duration = 0.5f, amplitude = 20f;
        Vector3 home = transform.localPosition;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            transform.localPosition = home + Vector3.right * (amplitude * Mathf.Sin(t * 50f) * (1f - t / duration));
            yield return null;
        }
        transform.localPosition = home;
        ChangeState(State.ShakingFinished);
    }

    void ChangeState(State to)
    {
        State from = CurrentState;
        CurrentState = to;
        StateChangeListener?.ParentalLockAfterStateChange(from, to);
    }
}
