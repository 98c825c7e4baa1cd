/// <summary>
/// Rectangle within a texture in integer units, with optional horizontal and vertical flips; the
/// four-argument constructor leaves both flips off.
/// </summary>
public struct FFrame {
	public int x;
	public int y;
	public int width;
	public int height;
	public bool flipX;
	public bool flipY;
	
	public FFrame (int x, int y, int width, int height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.flipX = false;
		this.flipY = false;
	}
	
	public FFrame (int x, int y, int width, int height, bool flipX, bool flipY) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
		this.flipX = flipX;
		this.flipY = flipY;
	}
}
