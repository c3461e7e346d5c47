/*
 * Resizes a Texture2D in place by point sampling or bilinear filtering, splitting output rows into
 * bands handled by worker threads plus the calling thread. Point and Bilinear both go through
 * ThreadedScale. It copies the source pixels, sets ratios and shared fields, starts one thread per
 * band except the last, and runs the last band itself. It then waits until every band has counted
 * in, resizes, writes and applies the texture, and calls endHandle. All scale state lives in
 * fields, so one instance cannot run two scales at once.
 */
using UnityEngine;
using System.Threading;
using System;
public class TextureScale
{
	public class ThreadData
	{
		public int _Start;
		
		public int _End;

		public ThreadData(int s, int e) {
			_Start = s;
			_End = e;
		}
	}
	
	private Color[] m_TexColors;
	
	private Color[] m_NewColors;
	
	private int m_TexWidth;
	
	private int m_NewWidth;
	
	private float m_RatioX;
	
	private float m_RatioY;
	
	private int m_Count;
	
	private Mutex mutex;

	public TextureScale() {}
	public void Point(Texture2D tex,int newWidth,int newHeight,Action<Texture2D> endHandle)
	{
		ThreadedScale(tex,newWidth,newHeight,false,endHandle);
	}
	
	public void Bilinear(Texture2D tex,int newWidth,int newHeight,Action<Texture2D> endHandle)
	{
		ThreadedScale(tex,newWidth,newHeight,true,endHandle);
	}
	
	private void ThreadedScale(Texture2D tex,int newWidth,int newHeight,bool useBilinear,Action<Texture2D> endHandle)
	{
		m_TexColors = tex.GetPixels();
		m_NewColors = new Color[(newWidth * newHeight)];
		if (useBilinear)
		{
			// Bilinear maps output onto source indices up to width-1 so the +1 neighbour stays in
			// range; e.g. width 101 to 200 gives 100 / 200 = 0.5.
			m_RatioX = ( 1.0f / ( newWidth / (float)((tex.width - 1))));
			m_RatioY = ( 1.0f / ( newHeight / (float)((tex.height - 1))));
		}
		else
		{
			// Point sampling uses plain size ratios; e.g. 256 to 128 gives 2, taking every second
			// pixel.
			m_RatioX = (tex.width / (float)newWidth);
			m_RatioY = (tex.height / (float)newHeight);
		}
		m_TexWidth = tex.width;
		m_NewWidth = newWidth;
		// Capping the band count at newHeight gives each band at least one row. With 8 cores and
		// height 100 the step is 12: threads take rows 0-12 up to 72-84, and the caller takes
		// 84-100.
		int bandCount = Mathf.Min(SystemInfo.processorCount, newHeight);
		int stepIndex = newHeight / bandCount;
		m_Count = 0;
		// The mutex is created once and reused by later scales on the same instance.
		if (this.mutex == null)
		{
			this.mutex = new Mutex(false);
		}
		if (bandCount > 1)
		{
			int cpuIndex = 0;
			while (cpuIndex < bandCount - 1)
			{
				ThreadData parameter = new ThreadData(stepIndex * cpuIndex, stepIndex * ( cpuIndex + 1));
				ParameterizedThreadStart ts = useBilinear ? new  ParameterizedThreadStart(BilinearScale) : new  ParameterizedThreadStart(PointScale);
				Thread thread = new  Thread(ts);
				thread.Start(parameter);
				cpuIndex++;
			}
			ThreadData threadData = new ThreadData(stepIndex * cpuIndex, newHeight);
			if (useBilinear)
			{
				this.BilinearScale(threadData);
			}
			else
			{
				this.PointScale(threadData);
			}
			// Every band, including the caller's, increments m_Count once, so the wait ends when
			// the count reaches bandCount.
			while (m_Count < bandCount)
			{
				Thread.Sleep(1);
			}
		}
		else
		{
			ThreadData threadData = new  ThreadData(0, newHeight);
			if (useBilinear)
			{
				BilinearScale(threadData);
			}
			else
			{
				PointScale(threadData);
			}
		}
		// Resize, SetPixels and Apply run on the calling thread only after all bands have
		// finished.
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(m_NewColors);
		tex.Apply();
		
		if (endHandle != null)
		{
			endHandle(tex);
		}
	}
	
	public void BilinearScale(object obj)
	{
		ThreadData threadData = (ThreadData)obj;
		
		for (int i = threadData._Start; i < threadData._End; i++)
		{
			// texY and texX index the upper-left source pixel. value and i * m_RatioY - texY are
			// the fractional weights for horizontal and then vertical blending.
			int texY = (int)(Mathf.Floor(i * m_RatioY));
			int texRow = texY * m_TexWidth;
			int texNextRow = (texY + 1) * m_TexWidth;
			int newRow = i * m_NewWidth;
			for (int j = 0; j < m_NewWidth; j++)
			{
				int texX = ((int)Mathf.Floor(j * m_RatioX));
				float value = (j * m_RatioX - texX);
				m_NewColors[newRow + j] = ColorLerpUnclamped(ColorLerpUnclamped(m_TexColors[texRow + texX], m_TexColors[texRow + texX + 1], value), ColorLerpUnclamped(m_TexColors[texNextRow + texX], m_TexColors[texNextRow + texX + 1], value), i * m_RatioY - texY);
			}
		}
		// The counter is shared by bands finishing on different threads, so it is changed only
		// while holding the mutex.
		this.mutex.WaitOne();
		m_Count++;
		this.mutex.ReleaseMutex();
	}
	
	public void PointScale(object obj)
	{
		ThreadData threadData = (ThreadData)obj;
		for (int i = threadData._Start; i < threadData._End; i ++)
		{
			int texRow = (int)(this.m_RatioY * i) * m_TexWidth;
			int newRow = i * m_NewWidth;
			for (int j = 0; j < m_NewWidth; j++)
			{
				// Row offset and scaled column are added as one float sum and then truncated to
				// get the source index.
				m_NewColors[newRow + j] = m_TexColors[(int)(texRow + m_RatioX * j)];
			}
		}
		mutex.WaitOne();
		m_Count++;
		mutex.ReleaseMutex();
	}
	
	/// <summary>
	/// Unlike Color.Lerp, this does not clamp the weight to the 0 to 1 range.
	/// </summary>
	private Color ColorLerpUnclamped(Color c1, Color c2, float value)
	{
		return new Color(c1.r + (c2.r - c1.r) * value, c1.g + (c2.g - c1.g) * value, c1.b + (c2.b - c1.b) * value, c1.a + (c2.a - c1.a) * value);
	}
}
