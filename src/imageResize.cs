/*
 * Works out where a source image lands when it is fitted whole into a screen-sized area. The
 * caller sets sourceWidth and sourceHeight, calls calculate4Screen, then reads the four dest
 * values. The source offsets stay at zero, so the whole image is the source rectangle.
 */
using System;

internal class ImageResize
{
	private int _destX;
	private int _destY;
	private int _destWidth;
	private int _destHeight;
    private int _sourceX;
	private int _sourceY;
	private int _sourceWidth;
	private int _sourceHeight;
	private string _strFilename;

	public int destX
	{
		get
		{
			return _destX;
		}
		set
		{
			_destX = value;
		}
	}

	public int destY
	{
		get
		{
			return _destY;
		}
		set
		{
			_destY = value;
		}
	}

	public int destWidth
	{
		get
		{
			return _destWidth;
		}
		set
		{
			_destWidth = value;
		}
	}

	public int destHeight
	{
		get
		{
			return _destHeight;
		}
		set
		{
			_destHeight = value;
		}
	}

    public int sourceX
	{
		get
		{
			return _sourceX;
		}
		set
		{
			_sourceX = value;
		}
	}

	public int sourceY
	{
		get
		{
			return _sourceY;
		}
		set
		{
			_sourceY = value;
		}
	}

	public int sourceWidth
	{
		get
		{
			return _sourceWidth;
		}
		set
		{
			_sourceWidth = value;
		}
	}

	public int sourceHeight
	{
		get
		{
			return _sourceHeight;
		}
		set
		{
			_sourceHeight = value;
		}
	}

	public string strFilename
	{
		get
		{
			return _strFilename;
		}
		set
		{
			_strFilename = value;
		}
	}

	/// <summary>
	/// Offsets start at zero until calculate4Screen sets them.
	/// </summary>
	public ImageResize ()
	{
            _sourceX = 0;
            _sourceY = 0;
		_destX = 0;
		_destY = 0;
	}

	/// <summary>
	/// Uses the smaller of the two scale ratios and centres the image along the other axis. The
	/// unused offset is set to zero, so a repeat call starts clean. For a 1000x1000 source on a
	/// 1920x1080 screen the ratios are 1.92 and 1.08. The smaller, 1.08, is used, so the
	/// destination is 1080x1080 and destX = (1920 - 1080) / 2 = 420. The source size must be set
	/// before the call.
	/// </summary>
	public void calculate4Screen (int Width, int Height)
	{
		float nPercent = 0;
		float nPercentW = 0;
		float nPercentH = 0;
		nPercentW = ((float) Width/(float)_sourceWidth);
		nPercentH = ((float) Height/(float)_sourceHeight);
		if (nPercentH < nPercentW)
		{
			nPercent = nPercentH;
			_destX = System.Convert.ToInt16((Width - (_sourceWidth * nPercent))/2);
			_destY = 0;
		}
		else
		{
			nPercent = nPercentW;
			_destY = System.Convert.ToInt16((Height - (_sourceHeight * nPercent))/2);
			_destX = 0;
		}
		_destWidth = (int)(_sourceWidth * nPercent);
		_destHeight = (int)(_sourceHeight * nPercent);
	}
}
