/*
 * Builds a two-term addition from prefab digits and keeps it on screen until the next one replaces
 * it. Each newAddition overload clears the previous equation, stores the sum in result, splits it
 * into two positive addends and passes them to buildEquation, which spawns a number, a plus sign
 * and a number at the three positions. The spawned objects live in equation, which deleteCurrent,
 * show and hide all walk. A two-digit addend shrinks and shifts this object; tenShift records that
 * so deleteCurrent can restore scale and position before the next build.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Addition : MonoBehaviour
{
	public bool showText;
	public Transform[] positions;
	/// <summary>
	/// Holds the three spawned pieces in order: first number, sign, second number. It is created in
	/// Awake, so the other methods must not run before Awake.
	/// </summary>
	public UnityScript.Lang.Array equation;
	public GameObject[] numbersEmpty;
	public GameObject[] numbersFull;
	public GameObject[] numbersFullFrame;
	public GameObject[] numbersAller;
	public GameObject[] addSign;
	public int result;
	public float tenShift;	// the shift made for a number of ten or more; deleteCurrent takes it and the shrink back
	public virtual void Awake()
	{
		equation = new UnityScript.Lang.Array();
	}
	public virtual void Start()
	{
	}
	/// <summary>
	/// The first addend is drawn from 1 to seed-1 and the second is the remainder, so both are at
	/// least 1. For seed 7, num1 = 3 gives num2 = 4. Each digit array is indexed by the addend, so
	/// it needs at least seed entries.
	/// </summary>
	public virtual void newAddition(int seed)
	{
		deleteCurrent();
		result = seed;
		int num1;
		num1 = default(int);
		int num2;
		num2 = default(int);
		num1 = randomInt(1, seed - 1);
		num2 = seed - num1;
		buildEquation(num1, num2, "full", Color.white);
	}
	public virtual void newAddition(int seed, string type)
	{
		deleteCurrent();
		result = seed;
		int num1;
		num1 = default(int);
		int num2;
		num2 = default(int);
		num1 = randomInt(1, seed - 1);
		num2 = seed - num1;
		buildEquation(num1, num2, type, Color.white);
	}
	public virtual void newAddition(int seed, string type, Color col)
	{
		deleteCurrent();
		result = seed;
		int num1;
		num1 = default(int);
		int num2;
		num2 = default(int);
		num1 = randomInt(1, seed - 1);
		num2 = seed - num1;
		buildEquation(num1, num2, type, col);
	}
	/// <summary>
	/// The sum itself is random here, from seedx to seedy inclusive, and is then split like the
	/// single-seed overload. For seedx 5 and seedy 9, result 8 could split as 5 + 3.
	/// </summary>
	public virtual void newAddition(int seedx, int seedy)
	{
		deleteCurrent();
		int num1;
		num1 = default(int);
		int num2;
		num2 = default(int);
		result = randomInt(seedx, seedy);
		num1 = randomInt(1, result - 1);
		num2 = result - num1;
		buildEquation(num1, num2, "full", Color.white);
	}
	public virtual void newAddition(int seedx, int seedy, string type)
	{
		deleteCurrent();
		int num1;
		num1 = default(int);
		int num2;
		num2 = default(int);
		result = randomInt(seedx, seedy);
		num1 = randomInt(1, result - 1);
		num2 = result - num1;
		buildEquation(num1, num2, type, Color.white);
	}
	/// <summary>
	/// Destroys the previous pieces, then undoes any two-digit adjustment. Dividing by 0.8 reverses
	/// the 0.8 shrink, and subtracting tenShift reverses the x move, whose sign depends on which
	/// addend had two digits.
	/// </summary>
	public virtual void deleteCurrent()
	{
		if (equation.length > 0) {
			for (int i = 0; i < equation.length; i++) {
				UnityEngine.Object.Destroy(equation[i] as GameObject);
			}
		}
		equation.Clear();
		if (tenShift != 0) {
			transform.localScale = transform.localScale / 0.8f;
			transform.position = transform.position - new Vector3(tenShift, 0, 0);
			tenShift = 0;
		}
	}
	/// <summary>
	/// Range is called with seedy + 1 because the integer overload excludes its maximum, which
	/// makes seedy reachable. The loop draws nine times and only the last draw is returned.
	/// </summary>
	public virtual int randomInt(int seedx, int seedy)
	{
		int value;
		value = default(int);
		for (int i = 0; i < 9; i++) {
			value = UnityEngine.Random.Range(seedx, seedy + 1);
		}
		return value;
	}
	/// <summary>
	/// The type string picks both the digit family and the sign prefab: addSign index 0 for empty,
	/// 1 for full and for any unrecognised type, 2 for frame and 3 for aller.
	/// </summary>
	public virtual void buildEquation(int num1, int num2, string type, Color col)
	{
		string typeSwitch = type;
		if (typeSwitch == "empty") {
			// Empty digits are moved 0.1 toward the plus sign: the first number to the right and
			// the second to the left.
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersEmpty[num1], positions[0].position + new Vector3(0.1f, 0, 0), numbersEmpty[num1].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(addSign[0], positions[1].position, addSign[0].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersEmpty[num2], positions[2].position + new Vector3(-0.1f, 0, 0), numbersEmpty[num2].transform.rotation));
		} else if (typeSwitch == "full") {
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersFull[num1], positions[0].position, numbersFull[num1].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(addSign[1], positions[1].position, addSign[1].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersFull[num2], positions[2].position, numbersFull[num2].transform.rotation));
		} else if (typeSwitch == "frame") {
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersFullFrame[num1], positions[0].position, numbersFullFrame[num1].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(addSign[2], positions[1].position, addSign[2].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersFullFrame[num2], positions[2].position, numbersFullFrame[num2].transform.rotation));
		} else if (typeSwitch == "aller") {
			// In the aller family, a two-digit addend is pushed 0.08 away from the sign so its
			// wider shape clears it.
			if (num1 >= 10) {
				equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersAller[num1], positions[0].position + new Vector3(-0.08f, 0, 0), numbersAller[num1].transform.rotation));
			} else {
				equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersAller[num1], positions[0].position, numbersAller[num1].transform.rotation));
			}
			equation.Add((GameObject) UnityEngine.Object.Instantiate(addSign[3], positions[1].position, addSign[3].transform.rotation));
			if (num2 >= 10) {
				equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersAller[num2], positions[2].position + new Vector3(0.08f, 0, 0), numbersAller[num2].transform.rotation));
			} else {
				equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersAller[num2], positions[2].position, numbersAller[num2].transform.rotation));
			}
		} else {
			// Any type string not matched above falls back to the full digits and the full sign.
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersFull[num1], positions[0].position, numbersFull[num1].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(addSign[1], positions[1].position, addSign[1].transform.rotation));
			equation.Add((GameObject) UnityEngine.Object.Instantiate(numbersFull[num2], positions[2].position, numbersFull[num2].transform.rotation));
		}
		// Parenting the pieces to this transform lets the shrink and shift below move them as a
		// group. Every piece, the sign included, is tinted with col.
		for (int i = 0; i < equation.length; i++) {
			(equation[i] as GameObject).transform.parent = transform;
			(equation[i] as GameObject).renderer.material.color = col;
		}
		// If either addend is 10 or more, the whole group shrinks to 0.8 and slides 0.055 in x:
		// right when the first addend is two-digit, otherwise left. With 12 + 3 the shift is
		// +0.055. With 12 + 15 only the first addend's branch runs, so tenShift is +0.055.
		if (num1 >= 10 || num2 >= 10) {
			transform.localScale = transform.localScale * 0.8f;
			if (num1 >= 10) {
				Vector3 pos = transform.position;
				pos.x = transform.position.x + 0.055f;
				transform.position = pos;
				tenShift = 0.055f;
			} else if (num2 >= 10) {
				Vector3 pos = transform.position;
				pos.x = transform.position.x - 0.055f;
				transform.position = pos;
				tenShift = -0.055f;
			}
		}
	}
	/// <summary>
	/// show and hide only toggle renderers. The pieces stay in equation until deleteCurrent
	/// destroys them.
	/// </summary>
	public virtual void show()
	{
		if (equation.length > 0) {
			for (int i = 0; i < equation.length; i++) {
				(equation[i] as GameObject).renderer.enabled = true;
			}
		}
	}
	public virtual void hide()
	{
		if (equation.length > 0) {
			for (int i = 0; i < equation.length; i++) {
				(equation[i] as GameObject).renderer.enabled = false;
			}
		}
	}
}
