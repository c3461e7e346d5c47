// AreaPaint's tools; None stops painting.
public enum DrawMode
{
	None,
	Pencil,
	Brush,
	Spray,
	Scatter,
	ScatterPro,
	Wipe,
	Paster
}
