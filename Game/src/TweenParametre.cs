/*
 * Arguments handed to GameScene's named tweens: a fade's delay and direction, or a bonus text's
 * text, height and side.
 */
public class TweenParametre
{
	public float Delay;
	public bool IsIn;
	public string Text;
	public float Height;
	public bool IsLeft;

	public TweenParametre(float delay, bool isIn)
	{
		Delay = delay;
		IsIn = isIn;
	}

	public TweenParametre(string text, float height, bool isLeft)
	{
		Text = text;
		Height = height;
		IsLeft = isLeft;
	}
}
