// Stand-in for Energy Bar Toolkit: EnergyBar (keeps its values, the current one within 0 and the
// maximum), FilledRendererUGUI (the bar's colour) and MadPanel, plain components; nothing is drawn.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueCurrent;
	public int valueMax;

	public void SetValueCurrent(int value)
	{
		valueCurrent = value < 0 ? 0 : value > valueMax ? valueMax : value;
	}

	public void SetValueMax(int value)
	{
		valueMax = value;
	}
}

namespace EnergyBarToolkit
{
	public class FilledRendererUGUI : MonoBehaviour
	{
		public Color spriteBarColor;
	}

	public class MadPanel : MonoBehaviour
	{
	}
}
