/*
 * Paints onto a byte copy of a texture shown on a generated quad, driven each frame by mouse
 * raycasts against that quad's MeshCollider. Start builds the quad and material, copies the
 * texture into m_PaintPixels and sets up a default round pencil with its particle and audio. Each
 * Update, MousePaint turns the hit's texture coordinate into pixel coordinates, stamps the current
 * brush there, and fills gaps between frames by walking a Bresenham line that stamps every few
 * pixels. Stamping only edits the byte array and sets m_NeedUpdate, and UpdateTexture then uploads
 * the whole array once per frame. The Use* methods switch the mode and rebuild the brush buffer,
 * particle and sound, and canvas pixels whose alpha is zero are never painted, so the canvas alpha
 * acts as a fixed mask.
 */
using UnityEngine;
using System.Collections;

public class AreaPaint : MonoBehaviour
{
    /// <summary>
    /// Layers hit by every raycast here (mouse, touch and Paster), so only surfaces on these layers
    /// take paint.
    /// </summary>
    public LayerMask _LayerMask;
    /// <summary>
    /// Canvas texture. Its size fixes m_PaintTexWidth/Height, and UpdateTexture passes
    /// m_PaintPixels to LoadRawTextureData unchanged, so its format has to store 4 bytes per pixel
    /// in the same r,g,b,a order the buffer uses.
    /// </summary>
    public Texture2D _PaintTex;

    /// <summary>
    /// Rotation spread for ScatterPro stamps: each stamp turns by a random angle in ±3.14 × this
    /// value radians, so 1 allows about a full turn either way and 0 gives no rotation.
    /// </summary>
    private float m_RotateValue;
    /// <summary>
    /// Scale spread for ScatterPro stamps: each stamp is scaled by a random factor in [1 − 0.8 ×
    /// this value, 1], so 1 gives 0.2 to 1 and 0 keeps the brush at full size.
    /// </summary>
    private float m_ScaleValue;

    /// <summary>
    /// Canvas size in pixels, set by ReadPaintTex; hit texture coordinates (0 to 1) are multiplied
    /// by these to get pixel positions.
    /// </summary>
    private int m_PaintTexWidth;
    private int m_PaintTexHeight;

    /// <summary>
    /// Size of the brush in m_BrushPixels; the halves are subtracted from the hit point so the
    /// stamp is centred on it.
    /// </summary>
    private int m_BrushWidth;
    private int m_BrushHeight;
    private int m_BrushWidthHalf;
    private int m_BrushHeightHalf;

    /// <summary>
    /// Canvas pixels, 4 bytes (r,g,b,a) per pixel, rows in texture order from y = 0, so pixel (x,
    /// y) starts at (y × m_PaintTexWidth + x) × 4. The alpha byte is read as a mask and never
    /// written.
    /// </summary>
    private byte[] m_PaintPixels;
    /// <summary>
    /// Current brush stamp in the same layout, m_BrushWidth pixels per row. Alpha &gt; 0 marks the
    /// brush shape and sets the blend strength; the RGB is recoloured by ApplyColorToBrush.
    /// </summary>
    private byte[] m_BrushPixels;
    /// <summary>
    /// Wipe texture tiled out to the full canvas size by ReadWipeTex; only its alpha byte is read,
    /// at the same index as the canvas pixel being painted.
    /// </summary>
    private byte[] m_WipePixels;
    /// <summary>
    /// Brush set used by ScatterPro when m_NeedMultBrushes is set; one entry is picked at random
    /// per stamp.
    /// </summary>
    private PixelsData[] m_MultBrushPixels;
    /// <summary>
    /// Palette for the scatter modes; when m_NeedCustomColors is set a random entry recolours each
    /// stamp.
    /// </summary>
    private Color32[] m_CustomColors;

    private Touch m_Touch;
    private RaycastHit m_Hit;

    /// <summary>
    /// Starts as Pencil, so the first UsePencil in Start takes the setter's early return.
    /// </summary>
    private DrawMode m_DrawMode = DrawMode.Pencil;

    public DrawMode _DrawMode
    {
        get { return m_DrawMode; }
        // Switching to None halts the particle emission and the sound before the mode is stored.
        // It uses m_AudioSource, which SetAudio creates, so it relies on a Use* call having
        // already run (Start does this through UsePencil).
        set
        {
            // Same-mode assignments return early, so repeated Use* calls do not restop effects.
            if (value == m_DrawMode)
                return;

            switch (value)
            {
                case DrawMode.None:
                    // Unity's object bool check: there may be no particle object if no prefab was
                    // given and no default loaded for the mode.
                    if (m_ParticleGO)
                    {
                        if (m_ParticlePS.isPlaying)
                        {
                            m_ParticlePS.Stop();
                        }

                        // Emission is driven by rate rather than only by Play/Stop, so zeroing it
                        // here keeps the system silent until a stroke sets the rate again.
                        m_ParticlePS.emissionRate = 0f;
                    }

                    m_AudioSource.Stop();
                    break;
                default:
                    break;
            }

            m_DrawMode = value;
        }
    }

    /// <summary>
    /// Hit position in canvas pixels, not 0..1 UV. m_LastUVPos holds the previous sample and is the
    /// start point for gap-filling lines.
    /// </summary>
    private Vector2 m_UVPos;
    private Vector2 m_LastUVPos;
    /// <summary>
    /// Set when a held-button raycast misses. The next hit then makes itself the last point, so no
    /// line is drawn across the stretch where the cursor was off the surface.
    /// </summary>
    private bool m_HitOutside;

    private bool m_IsPause;

    /// <summary>
    /// Same test MousePaint uses to bail out early: false while paused or in None mode.
    /// </summary>
    public bool _CanPaint
    {
        get
        {
            if (m_IsPause || m_DrawMode == DrawMode.None)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Dirty flag set by every stamp and cleared by UpdateTexture, so many stamps in one frame cost
    /// a single upload.
    /// </summary>
    private bool m_NeedUpdate;
    /// <summary>
    /// Set only by the UseScatter and UseScatterPro overloads; when true, scatter stamps take a
    /// random colour from m_CustomColors.
    /// </summary>
    private bool m_NeedCustomColors;
    /// <summary>
    /// Set only by the UseScatterPro overloads that take a texture array; when true, stamps pick
    /// from m_MultBrushPixels instead of m_BrushPixels.
    /// </summary>
    private bool m_NeedMultBrushes;

    /// <summary>
    /// Main colour: pencil discs are filled with it, the brush RGB is set from it, and the wipe
    /// mode blends toward it.
    /// </summary>
    [SerializeField]
    private Color32 _PaintColor = new Color32(255, 0, 0, 255);

    /// <summary>
    /// Time and pixel position of the last spray/scatter stamp; those brushes skip a stamp that is
    /// both too close and too soon after this one.
    /// </summary>
    private float m_LastDrawTime;
    private Vector2 m_LastDrawPos;


    public bool _CanParticle = true;
    private GameObject m_ParticleGO;
    private Transform m_ParticleTra;
    private ParticleSystem m_ParticlePS;
    /// <summary>
    /// Emission rate read from the prefab in SetParticle before it is zeroed; strokes restore a
    /// randomised multiple of it.
    /// </summary>
    private float m_ParticleStartRate;

    public bool _CanAudio = true;
    private GameObject m_AudioGO;
    private AudioSource m_AudioSource;

    /// <summary>
    /// Disc radius for pencil and wipe. For every mode it is also the gap in pixels that triggers a
    /// line fill, and it sets the stamp spacing along that line ((_BrushSize &gt;&gt; 1) + 1
    /// steps).
    /// </summary>
    public int _BrushSize = 5;
    /// <summary>
    /// Turns brush alpha into a lerp factor: 255 × 0.004 = 1.02, which Mathf.Lerp clamps to 1, so
    /// an opaque brush pixel replaces the colour fully; alpha 128 gives 0.512, about a half blend.
    /// </summary>
    private float m_AlphaStrength = 0.004f;

    /// <summary>
    /// In Paster mode, whether a mouse press stamps by itself; when false, stamps come only from
    /// Paster().
    /// </summary>
    private bool m_AutoPaster = true;


    /// <summary>
    /// Order matters: CreatePaint sizes the quad from _PaintTex, ReadPaintTex fills the canvas
    /// buffer, and UsePencil builds the brush and creates the AudioSource that MousePaint touches
    /// on every release.
    /// </summary>
    private void Start()
    {
        CreatePaint();
        ReadPaintTex(_PaintTex);
        UsePencil(5);
        
    }

    /// <summary>
    /// Painting runs first so this frame's stamps are uploaded in the same frame.
    /// </summary>
    private void Update()
    {
        MousePaint();
        UpdateTexture();
    }

    private void UpdateTexture()
    {
        if (m_NeedUpdate)
        {
            m_NeedUpdate = false;
            // Copies the whole buffer, not only the changed area, and Apply(false) sends it to the
            // GPU without rebuilding mipmaps.
            _PaintTex.LoadRawTextureData(m_PaintPixels);
            _PaintTex.Apply(false);
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then sets emission to between 0.1 and 1.1 times the start
    /// rate. One is started on every frame of a held stroke, so the rate is re-randomised
    /// continually while drawing.
    /// </summary>
    private IEnumerator IE_ChangeParticleRate(float rate)
    {
        yield return new WaitForEndOfFrame();
        m_ParticlePS.emissionRate = rate * (Random.value + 0.1f);
    }

    #region 鼠标绘制
    /// <summary>
    /// Per-frame mouse handling, in order: held button (sample and stamp), release (stop effects),
    /// press (start a stroke), then a gap-filling line from the last sample. On the press frame
    /// GetMouseButton is also true, so the held block and the press block both run.
    /// </summary>
    private void MousePaint()
    {
        if (m_DrawMode == DrawMode.None || m_IsPause)
            return;

        if (Input.GetMouseButton(0))
        {
            // A miss while held marks the stroke as broken and skips the rest of the frame,
            // including the gap fill.
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out m_Hit, Mathf.Infinity, _LayerMask))
            {
                m_HitOutside = true;
                return;
            }

            // The previous sample becomes the line start before the new hit replaces m_UVPos.
            m_LastUVPos = m_UVPos;
            m_UVPos = m_Hit.textureCoord;
            // Example: UV (0.5, 0.25) on a 512×256 canvas gives pixel (256, 64); the int casts in
            // the calls below truncate the fraction.
            m_UVPos.x *= m_PaintTexWidth;
            m_UVPos.y *= m_PaintTexHeight;

            // Re-entering after a miss: start fresh here rather than joining to the point where
            // the cursor left.
            if (m_HitOutside)
            {
                m_LastUVPos = m_UVPos;
                m_HitOutside = false;
            }

            // Particles sit 10 units in front of the camera under the cursor. Paster mode gets
            // neither particles nor sound.
            if (_CanParticle && m_ParticleGO && _DrawMode != DrawMode.Paster)
            {
                m_ParticleTra.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
                if (!m_ParticlePS.isPlaying)
                {
                    m_ParticlePS.Play();
                }
                StartCoroutine(IE_ChangeParticleRate(m_ParticleStartRate));
            }

            if (_CanAudio && _DrawMode != DrawMode.Paster && !m_AudioSource.isPlaying)
            {
                m_AudioSource.Play();
            }

            // Spray and scatter brushes throttle themselves, so calling them every frame does not
            // stamp every frame. Paster has no case here, so holding the button does not repeat
            // pastes.
            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Brush:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Spray:
                    DrawSprayBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Scatter:
                    DrawScatterBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.ScatterPro:
                    DrawScatterProBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Wipe:
                    DrawWipeBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                default:
                    break;
            }
        }

        // Releasing ends the stroke effects; the canvas needs no step here because stamps were
        // already written.
        if (Input.GetMouseButtonUp(0))
        {
            if (m_ParticleGO)
            {
                if (m_ParticlePS.isPlaying)
                {
                    m_ParticlePS.Stop();
                }

                m_ParticlePS.emissionRate = 0f;
            }

            if (m_AudioSource.isPlaying)
            {
                m_AudioSource.Stop();
            }
        }

        // New stroke: the hit becomes both current and last point. Setting m_LastUVPos here,
        // before the gap check below, keeps the stroke from being joined to where the previous one
        // ended.
        if (Input.GetMouseButtonDown(0))
        {
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out m_Hit, Mathf.Infinity, _LayerMask))
            {
                return;
            }

            m_UVPos = m_Hit.textureCoord;
            m_UVPos.x *= m_PaintTexWidth;
            m_UVPos.y *= m_PaintTexHeight;
            m_LastUVPos = m_UVPos;

            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Brush:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                // The first point of a spray stroke is a plain DrawBrush stamp, without the
                // spray's jitter or throttle.
                case DrawMode.Spray:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Scatter:
                    DrawScatterBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.ScatterPro:
                    DrawScatterProBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                // Paster mode stamps the brush texture once per press, and only when auto paste is
                // on.
                case DrawMode.Paster:
                    if (m_AutoPaster)
                    {
                        DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    }
                    break;
                case DrawMode.Wipe:
                    DrawWipeBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                default:
                    break;
            }
        }

        // Gap fill when the cursor moved more than _BrushSize pixels since the last sample. With
        // 5, a 12-pixel move walks a line; a 4-pixel move relies on the brush's own width to cover
        // the gap.
        if (Vector2.Distance(m_UVPos, m_LastUVPos) > _BrushSize)
        {
            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    DrawLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Brush:
                    DrawLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Spray:
                    DrawSprayLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Scatter:
                    DrawScatterLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.ScatterPro:
                    DrawScatterProLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Wipe:
                    DrawWipeLine(m_LastUVPos, m_UVPos);
                    break;
                default:
                    break;
            }
            // The end point becomes the next line's start so consecutive frames chain into one
            // stroke.
            m_LastUVPos = m_UVPos;
        }
    }
    #endregion


    #region 触摸绘制
    //触摸绘制不再适用（测试中）,只建议PC平台绘制
    private void TouchPaint()
    {
        // Touch version of MousePaint using only the first touch; the Moved, Ended and Began
        // phases take the roles of held button, release and press.
        if (m_DrawMode == DrawMode.None || m_IsPause)
            return;

        // With no touches, any running effects are stopped, the same as on a mouse release.
        if (Input.touchCount == 0)
        {
            if (m_ParticleGO)
            {
                if (m_ParticlePS.isPlaying)
                {
                    m_ParticlePS.Stop();
                }

                m_ParticlePS.emissionRate = 0f;
            }

            if (m_AudioSource.isPlaying)
            {
                m_AudioSource.Stop();
            }

            return;
        }

        m_Touch = Input.GetTouch(0);

        // Only the touch with fingerId 0 paints; other fingers are ignored.
        if (m_Touch.fingerId != 0)
            return;

        // Only Moved frames sample and stamp; a Stationary finger adds nothing.
        if (m_Touch.phase == TouchPhase.Moved)
        {
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(m_Touch.position), out m_Hit, Mathf.Infinity, _LayerMask))
            {
                m_HitOutside = true;
                return;
            }

            m_LastUVPos = m_UVPos;
            m_UVPos = m_Hit.textureCoord;
            m_UVPos.x *= m_PaintTexWidth;
            m_UVPos.y *= m_PaintTexHeight;

            if (m_HitOutside)
            {
                m_LastUVPos = m_UVPos;
                m_HitOutside = false;
            }

            if (_CanParticle && m_ParticleGO && _DrawMode != DrawMode.Paster)
            {
                m_ParticleTra.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
                if (!m_ParticlePS.isPlaying)
                {
                    m_ParticlePS.Play();
                }
                StartCoroutine(IE_ChangeParticleRate(m_ParticleStartRate));
            }

            if (_CanAudio && _DrawMode != DrawMode.Paster && !m_AudioSource.isPlaying)
            {
                m_AudioSource.Play();
            }

            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Brush:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Spray:
                    DrawSprayBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Scatter:
                    DrawScatterBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.ScatterPro:
                    DrawScatterProBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Wipe:
                    DrawWipeBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                default:
                    break;
            }
        }

        // Lifting the finger ends the effects of the stroke.
        if (m_Touch.phase == TouchPhase.Ended)
        {
            if (m_ParticleGO)
            {
                if (m_ParticlePS.isPlaying)
                {
                    m_ParticlePS.Stop();
                }

                m_ParticlePS.emissionRate = 0f;
            }

            if (m_AudioSource.isPlaying)
            {
                m_AudioSource.Stop();
            }
        }

        // Began starts a stroke as the mouse press does, setting the last point equal to the hit
        // so no line joins it to an earlier stroke.
        if (m_Touch.phase == TouchPhase.Began)
        {
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(m_Touch.position), out m_Hit, Mathf.Infinity, _LayerMask))
            {
                return;
            }

            m_UVPos = m_Hit.textureCoord;
            m_UVPos.x *= m_PaintTexWidth;
            m_UVPos.y *= m_PaintTexHeight;
            m_LastUVPos = m_UVPos;

            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Brush:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Spray:
                    DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Scatter:
                    DrawScatterBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.ScatterPro:
                    DrawScatterProBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                case DrawMode.Paster:
                    if (m_AutoPaster)
                    {
                        DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    }
                    break;
                case DrawMode.Wipe:
                    DrawWipeBrush((int)m_UVPos.x, (int)m_UVPos.y);
                    break;
                default:
                    break;
            }
        }

        // Same gap fill as the mouse path; ScatterPro lines here stamp with the plain scatter
        // brush.
        if (Vector2.Distance(m_UVPos, m_LastUVPos) > _BrushSize)
        {
            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    DrawLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Brush:
                    DrawLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Spray:
                    DrawSprayLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Scatter:
                    DrawScatterLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.ScatterPro:
                    DrawScatterLine(m_LastUVPos, m_UVPos);
                    break;
                case DrawMode.Wipe:
                    DrawWipeLine(m_LastUVPos, m_UVPos);
                    break;
                default:
                    break;
            }
            m_LastUVPos = m_UVPos;
        }
    }
    #endregion


    #region 绘制笔刷模式
    /// <summary>
    /// 绘制笔刷
    /// </summary>
    private void DrawBrush(int px, int py)
    {
        // Top-left corner of the stamp in canvas pixels, so the brush is centred on (px, py).
        int brushX = px - m_BrushWidthHalf;
        int brushY = py - m_BrushHeightHalf;

        // Flat byte index of the stamp's first canvas pixel. It can be negative or past the end
        // when the stamp hangs off the canvas; it is only compared against the row range until it
        // falls inside.
        int paintPixelIndex = (m_PaintTexWidth * brushY + brushX) * 4;

        int paintY;
        int paintMin;
        int paintMax;

        int brushPixelIndex = 0;

        for (int y = 0; y < m_BrushHeight; y++)
        {
            paintY = brushY + y;

            // Brush rows above or below the canvas are skipped, but the index is still moved to
            // the start of the next row.
            if (paintY < 0 || paintY > m_PaintTexHeight - 1)
            {
                //超出Y范围
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
            else
            {
                // Byte range of this canvas row. Testing the flat index against it clips the stamp
                // left and right, so pixels off one edge are dropped instead of wrapping into the
                // next row. Example: width 100, brushX = −3, row 10 gives range [4000, 4400) and a
                // start index of 3988, so the first 3 brush pixels are skipped.
                paintMin = paintY * m_PaintTexWidth * 4;
                paintMax = (paintY + 1) * m_PaintTexWidth * 4;

                for (int x = 0; x < m_BrushWidth; x++)
                {
                    brushPixelIndex = (m_BrushWidth * y + x) * 4;

                    if (paintPixelIndex >= paintMin && paintPixelIndex < paintMax)
                    {
                        // Only where the brush is non-transparent and the canvas alpha is above
                        // zero; canvas alpha is never changed.
                        if (m_BrushPixels[brushPixelIndex + 3] > 0 && m_PaintPixels[paintPixelIndex + 3] > 0)
                        {
                            // Each channel moves toward the brush colour by brush alpha ×
                            // m_AlphaStrength; the byte cast truncates the result.
                            m_PaintPixels[paintPixelIndex] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex], m_BrushPixels[brushPixelIndex], m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 1] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 1], m_BrushPixels[brushPixelIndex + 1], m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 2] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 2], m_BrushPixels[brushPixelIndex + 2], m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                        }
                    }
                    paintPixelIndex += 4;
                }
                // The inner loop ran across the brush width, so the index is reset to the stamp's
                // left edge on the next row.
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
        }
        m_NeedUpdate = true;
    }

    /// <summary>
    /// 喷漆笔刷
    /// </summary>
    private void DrawSprayBrush(int px, int py)
    {
        // Throttle: skip when within 50 pixels and under 0.2 s of the last spray stamp. Moving
        // farther or waiting longer lets a stamp through.
        if (Vector2.Distance(m_LastDrawPos, new Vector2(px, py)) < 50 && Time.time - m_LastDrawTime < 0.2f)
            return;

        // Jitter of −3 to 2 pixels per axis, since the int Random.Range excludes its maximum.
        int brushX = px - m_BrushWidthHalf + Random.Range(-3, 3);
        int brushY = py - m_BrushHeightHalf + Random.Range(-3, 3);

        int paintPixelIndex = (m_PaintTexWidth * brushY + brushX) * 4;

        int paintY;
        int paintMin;
        int paintMax;

        int brushPixelIndex = 0;

        for (int y = 0; y < m_BrushHeight; y++)
        {
            paintY = brushY + y;

            if (paintY < 0 || paintY > m_PaintTexHeight - 1)
            {
                //超出Y范围
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
            else
            {
                paintMin = paintY * m_PaintTexWidth * 4;
                paintMax = (paintY + 1) * m_PaintTexWidth * 4;

                for (int x = 0; x < m_BrushWidth; x++)
                {
                    brushPixelIndex = (m_BrushWidth * y + x) * 4;

                    if (paintPixelIndex >= paintMin && paintPixelIndex < paintMax)
                    {
                        if (m_BrushPixels[brushPixelIndex + 3] > 0 && m_PaintPixels[paintPixelIndex + 3] > 0)
                        {
                            m_PaintPixels[paintPixelIndex] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex], m_BrushPixels[brushPixelIndex], m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 1] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 1], m_BrushPixels[brushPixelIndex + 1], m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 2] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 2], m_BrushPixels[brushPixelIndex + 2], m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                        }
                    }
                    paintPixelIndex += 4;
                }
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
        }

        // Recorded only after a stamp is drawn, so skipped calls do not push the throttle window
        // forward.
        m_LastDrawTime = Time.time;
        m_LastDrawPos = new Vector2(px, py);
        m_NeedUpdate = true;
    }

    /// <summary>
    /// 乱点笔刷
    /// </summary>
    private void DrawScatterBrush(int px, int py)
    {
        // Same throttle as spray, with looser limits: 20 pixels and 0.15 s.
        if (Vector2.Distance(m_LastDrawPos, new Vector2(px, py)) < 20 && Time.time - m_LastDrawTime < 0.15f)
            return;

        // Each dot lands −20 to 19 pixels from the point on each axis.
        int brushX = px - m_BrushWidthHalf + Random.Range(-20, 20);
        int brushY = py - m_BrushHeightHalf + Random.Range(-20, 20);

        int paintPixelIndex = (m_PaintTexWidth * brushY + brushX) * 4;

        int paintY;
        int paintMin;
        int paintMax;

        int brushPixelIndex = 0;

        float colorRate = 1f;
        if (m_NeedCustomColors)
        {
            // Recolours m_BrushPixels in place, so the picked colour stays in the brush after this
            // stamp.
            ApplyColorToBrush(m_CustomColors[Random.Range(0, m_CustomColors.Length)]);
        }
        else
        {
            // Without a palette each dot is dimmed at random: Random.Range(1, 5) gives 1 to 4, so
            // colorRate is 0.775, 0.85, 0.925 or 1.0. With 0.85 a brush red of 200 targets 170.
            colorRate = 0.075f * Random.Range(1, 5) + 0.7f;
        }

        for (int y = 0; y < m_BrushHeight; y++)
        {
            paintY = brushY + y;

            if (paintY < 0 || paintY > m_PaintTexHeight - 1)
            {
                //超出Y范围
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
            else
            {
                paintMin = paintY * m_PaintTexWidth * 4;
                paintMax = (paintY + 1) * m_PaintTexWidth * 4;

                for (int x = 0; x < m_BrushWidth; x++)
                {
                    brushPixelIndex = (m_BrushWidth * y + x) * 4;

                    if (paintPixelIndex >= paintMin && paintPixelIndex < paintMax)
                    {
                        if (m_BrushPixels[brushPixelIndex + 3] > 0 && m_PaintPixels[paintPixelIndex + 3] > 0)
                        {
                            // colorRate scales the target colour, not the blend strength.
                            m_PaintPixels[paintPixelIndex] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex], m_BrushPixels[brushPixelIndex] * colorRate, m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 1] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 1], m_BrushPixels[brushPixelIndex + 1] * colorRate, m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 2] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 2], m_BrushPixels[brushPixelIndex + 2] * colorRate, m_BrushPixels[brushPixelIndex + 3] * m_AlphaStrength);
                        }
                    }
                    paintPixelIndex += 4;
                }
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
        }

        m_LastDrawTime = Time.time;
        m_LastDrawPos = new Vector2(px, py);
        m_NeedUpdate = true;
    }
    /// <summary>
    /// 乱点笔刷高级模式
    /// </summary>
    private void DrawScatterProBrush(int px, int py)
    {
        // Same throttle and limits as the plain scatter brush.
        if (Vector2.Distance(m_LastDrawPos, new Vector2(px, py)) < 20 && Time.time - m_LastDrawTime < 0.15f)
            return;

        PixelsData selectedData = new PixelsData();

        if (m_NeedMultBrushes)
        {
            //--笔刷
            selectedData = m_MultBrushPixels[Random.Range(0, m_MultBrushPixels.Length)];
            // Picks a random brush from the set, then makes a rotated copy and a scaled copy; the
            // stored brushes are only read.
            selectedData = RotatePixels(selectedData.Pixels, selectedData.Width, selectedData.Height, Random.Range(-3.14f * m_RotateValue, 3.14f * m_RotateValue));
            selectedData = ScalePixels(selectedData.Pixels, selectedData.Width, selectedData.Height, Random.Range(1f - m_ScaleValue * 0.8f, 1f));
        }
        else
        {
            // Single-brush path: rotates and scales a copy of m_BrushPixels, so the source brush
            // keeps its shape for the next stamp.
            selectedData = RotatePixels(m_BrushPixels, m_BrushWidth, m_BrushHeight, Random.Range(-3.14f * m_RotateValue, 3.14f * m_RotateValue));
            selectedData = ScalePixels(selectedData.Pixels, selectedData.Width, selectedData.Height, Random.Range(1f - m_ScaleValue * 0.8f, 1f));
        }

        // Centred on the transformed size, which rotation can enlarge, plus the same −20 to 19
        // pixel scatter.
        int brushX = (int)(px - selectedData.Width * 0.5f + Random.Range(-20, 20));
        int brushY = (int)(py - selectedData.Height * 0.5f + Random.Range(-20, 20));

        int paintPixelIndex = (m_PaintTexWidth * brushY + brushX) * 4;

        int paintY;
        int paintMin;
        int paintMax;

        int brushPixelIndex = 0;

        // Stays 1 here; the colour comes from ApplyColor instead.
        float colorRate = 1f;
        if (m_NeedCustomColors)
        {
            // Recolours the transformed copy, which RotatePixels and ScalePixels allocated fresh,
            // so the stored brushes are not recoloured.
            ApplyColor(selectedData, m_CustomColors[Random.Range(0, m_CustomColors.Length)]);
        }
        else
        {
            ApplyColor(selectedData, _PaintColor);
        }

        // Same clipped stamp loop as DrawBrush, but over the transformed brush's own width and
        // height.
        for (int y = 0; y < selectedData.Height; y++)
        {
            paintY = brushY + y;

            if (paintY < 0 || paintY > m_PaintTexHeight - 1)
            {
                //超出Y范围
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
            else
            {
                paintMin = paintY * m_PaintTexWidth * 4;
                paintMax = (paintY + 1) * m_PaintTexWidth * 4;

                for (int x = 0; x < selectedData.Width; x++)
                {
                    brushPixelIndex = (selectedData.Width * y + x) * 4;

                    if (paintPixelIndex >= paintMin && paintPixelIndex < paintMax)
                    {
                        if (selectedData.Pixels[brushPixelIndex + 3] > 0 && m_PaintPixels[paintPixelIndex + 3] > 0)
                        {
                            m_PaintPixels[paintPixelIndex] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex], selectedData.Pixels[brushPixelIndex] * colorRate, selectedData.Pixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 1] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 1], selectedData.Pixels[brushPixelIndex + 1] * colorRate, selectedData.Pixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 2] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 2], selectedData.Pixels[brushPixelIndex + 2] * colorRate, selectedData.Pixels[brushPixelIndex + 3] * m_AlphaStrength);
                        }
                    }
                    paintPixelIndex += 4;
                }
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
        }

        m_LastDrawTime = Time.time;
        m_LastDrawPos = new Vector2(px, py);
        m_NeedUpdate = true;
    }

    /// <summary>
    /// 擦除笔刷
    /// </summary>
    private void DrawWipeBrush(int px, int py)
    {
        // Two passes: first build a per-stamp target from the wipe texture, then blend it into the
        // canvas inside the round brush mask.
        int brushX = px - m_BrushWidthHalf;
        int brushY = py - m_BrushHeightHalf;

        int paintPixelIndex = (m_PaintTexWidth * brushY + brushX) * 4;

        int paintY;
        int paintMin;
        int paintMax;

        int brushPixelIndex = 0;

        // Temporary target: RGB is _PaintColor and alpha is the wipe texture's alpha at the same
        // canvas pixel. Entries for pixels off the canvas stay zero.
        byte[] targetPixels = new byte[m_BrushWidth * m_BrushHeight * 4];

        //给笔刷填充擦除笔刷贴图
        for (int y = 0; y < m_BrushHeight; y++)
        {
            paintY = brushY + y;

            if (paintY < 0 || paintY > m_PaintTexHeight - 1)
            {
                //超出Y范围
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
            else
            {
                paintMin = paintY * m_PaintTexWidth * 4;
                paintMax = (paintY + 1) * m_PaintTexWidth * 4;

                for (int x = 0; x < m_BrushWidth; x++)
                {
                    brushPixelIndex = (m_BrushWidth * y + x) * 4;

                    if (paintPixelIndex >= paintMin && paintPixelIndex < paintMax)
                    {
                        targetPixels[brushPixelIndex] = _PaintColor.r;
                        targetPixels[brushPixelIndex + 1] = _PaintColor.g;
                        targetPixels[brushPixelIndex + 2] = _PaintColor.b;
                        // m_WipePixels has the canvas's size, so it is indexed with the canvas
                        // index, not the brush index; the pattern stays fixed to the canvas as the
                        // brush moves.
                        targetPixels[brushPixelIndex + 3] = m_WipePixels[paintPixelIndex + 3];
                    }
                    paintPixelIndex += 4;
                }
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
        }

        // Second pass over the same footprint: the white disc in m_BrushPixels only decides where
        // to paint, and the strength comes from the wipe alpha.
        for (int y = 0; y < m_BrushHeight; y++)
        {
            paintY = brushY + y;

            if (paintY < 0 || paintY > m_PaintTexHeight - 1)
            {
                //超出Y范围
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
            else
            {
                paintMin = paintY * m_PaintTexWidth * 4;
                paintMax = (paintY + 1) * m_PaintTexWidth * 4;

                for (int x = 0; x < m_BrushWidth; x++)
                {
                    brushPixelIndex = (m_BrushWidth * y + x) * 4;

                    if (paintPixelIndex >= paintMin && paintPixelIndex < paintMax)
                    {
                        if (m_BrushPixels[brushPixelIndex + 3] > 0 && m_PaintPixels[paintPixelIndex + 3] > 0)
                        {
                            // Blends toward _PaintColor, so the tiled wipe texture's alpha pattern
                            // sets how much colour lands at each pixel.
                            m_PaintPixels[paintPixelIndex] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex], targetPixels[brushPixelIndex], targetPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 1] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 1], targetPixels[brushPixelIndex + 1], targetPixels[brushPixelIndex + 3] * m_AlphaStrength);
                            m_PaintPixels[paintPixelIndex + 2] = (byte)Mathf.Lerp(m_PaintPixels[paintPixelIndex + 2], targetPixels[brushPixelIndex + 2], targetPixels[brushPixelIndex + 3] * m_AlphaStrength);
                        }
                    }
                    paintPixelIndex += 4;
                }
                paintPixelIndex = (m_PaintTexWidth * (brushY + y + 1) + brushX) * 4;
            }
        }
        m_NeedUpdate = true;
    }


    /// <summary>
    /// Bresenham walk from start to end in whole pixels, stamping every (range + 1)th point. With
    /// _BrushSize 5, range is 2 and stamps fall on the 3rd, 6th, 9th points; index is incremented
    /// before the test, so the start point is not stamped here.
    /// </summary>
    private void DrawLine(Vector2 start, Vector2 end)
    {
        int x0 = (int)start.x;
        int y0 = (int)start.y;
        int x1 = (int)end.x;
        int y1 = (int)end.y;

        int dx = Mathf.Abs(x1 - x0);
        int dy = Mathf.Abs(y1 - y0);
        int sx = (x0 < x1) ? 1 : -1;
        int sy = (y0 < y1) ? 1 : -1;
        // Error term: doubling it picks whether to step in x, y or both, so the walk stays within
        // half a pixel of the true line.
        int err = dx - dy;
        int temp;

        bool complete = true;

        int range = _BrushSize >> 1;
        int index = 0;
        while (complete)
        {
            ++index;
            if (index > range)
            {
                index = 0;
                DrawBrush(x0, y0);
            }

            // Reaching the end only flags completion; this pass still finishes its step, which has
            // no effect once the loop exits.
            if (x0 == x1 && y0 == y1)
            {
                complete = false;
            }

            temp = 2 * err;
            if (temp > -dy)
            {
                err -= dy;
                x0 += sx;
            }
            if (temp < dx)
            {
                err += dx;
                y0 += sy;
            }
        }
    }// end of drawLine

    /// <summary>
    /// Same walk as DrawLine, placing throttled spray stamps, so on a fast move many points are
    /// skipped by DrawSprayBrush's own distance and time check.
    /// </summary>
    private void DrawSprayLine(Vector2 start, Vector2 end)
    {
        int x0 = (int)start.x;
        int y0 = (int)start.y;
        int x1 = (int)end.x;
        int y1 = (int)end.y;

        int dx = Mathf.Abs(x1 - x0);
        int dy = Mathf.Abs(y1 - y0);
        int sx = (x0 < x1) ? 1 : -1;
        int sy = (y0 < y1) ? 1 : -1;
        int err = dx - dy;
        int temp;

        bool complete = true;

        int range = _BrushSize >> 1;
        int index = 0;
        while (complete)
        {
            ++index;
            if (index > range)
            {
                index = 0;
                DrawSprayBrush(x0, y0);
            }

            if (x0 == x1 && y0 == y1)
            {
                complete = false;
            }

            temp = 2 * err;
            if (temp > -dy)
            {
                err -= dy;
                x0 += sx;
            }
            if (temp < dx)
            {
                err += dx;
                y0 += sy;
            }
        }
    }// end of drawLine

    /// <summary>
    /// Same walk as DrawLine, placing scatter dots; DrawScatterBrush's throttle decides which
    /// points really stamp.
    /// </summary>
    private void DrawScatterLine(Vector2 start, Vector2 end)
    {
        int x0 = (int)start.x;
        int y0 = (int)start.y;
        int x1 = (int)end.x;
        int y1 = (int)end.y;

        int dx = Mathf.Abs(x1 - x0);
        int dy = Mathf.Abs(y1 - y0);
        int sx = (x0 < x1) ? 1 : -1;
        int sy = (y0 < y1) ? 1 : -1;
        int err = dx - dy;
        int temp;

        bool complete = true;

        int range = _BrushSize >> 1;
        int index = 0;
        while (complete)
        {
            ++index;
            if (index > range)
            {
                index = 0;
                DrawScatterBrush(x0, y0);
            }

            if (x0 == x1 && y0 == y1)
            {
                complete = false;
            }

            temp = 2 * err;
            if (temp > -dy)
            {
                err -= dy;
                x0 += sx;
            }
            if (temp < dx)
            {
                err += dx;
                y0 += sy;
            }
        }
    }// end of drawLine
    /// <summary>
    /// Same walk as DrawLine, placing ScatterPro stamps, each with its own random brush, rotation
    /// and scale.
    /// </summary>
    private void DrawScatterProLine(Vector2 start, Vector2 end)
    {
        int x0 = (int)start.x;
        int y0 = (int)start.y;
        int x1 = (int)end.x;
        int y1 = (int)end.y;

        int dx = Mathf.Abs(x1 - x0);
        int dy = Mathf.Abs(y1 - y0);
        int sx = (x0 < x1) ? 1 : -1;
        int sy = (y0 < y1) ? 1 : -1;
        int err = dx - dy;
        int temp;

        bool complete = true;

        int range = _BrushSize >> 1;
        int index = 0;
        while (complete)
        {
            ++index;
            if (index > range)
            {
                index = 0;
                DrawScatterProBrush(x0, y0);
            }

            if (x0 == x1 && y0 == y1)
            {
                complete = false;
            }

            temp = 2 * err;
            if (temp > -dy)
            {
                err -= dy;
                x0 += sx;
            }
            if (temp < dx)
            {
                err += dx;
                y0 += sy;
            }
        }
    }// end of drawLine

    /// <summary>
    /// 绘制擦除笔刷
    /// </summary>
    private void DrawWipeLine(Vector2 start, Vector2 end)
    {
        // Same walk as DrawLine, stamping the two-pass wipe brush at each chosen point.
        int x0 = (int)start.x;
        int y0 = (int)start.y;
        int x1 = (int)end.x;
        int y1 = (int)end.y;

        int dx = Mathf.Abs(x1 - x0);
        int dy = Mathf.Abs(y1 - y0);
        int sx = (x0 < x1) ? 1 : -1;
        int sy = (y0 < y1) ? 1 : -1;
        int err = dx - dy;
        int temp;

        bool complete = true;

        int range = _BrushSize >> 1;
        int index = 0;
        while (complete)
        {
            ++index;
            if (index > range)
            {
                index = 0;
                DrawWipeBrush(x0, y0);
            }

            if (x0 == x1 && y0 == y1)
            {
                complete = false;
            }

            temp = 2 * err;
            if (temp > -dy)
            {
                err -= dy;
                x0 += sx;
            }
            if (temp < dx)
            {
                err += dx;
                y0 += sy;
            }
        }
    }// end of drawLine
    #endregion


    #region 读取Texture2D
    /// <summary>
    /// 从画布贴图中读取数据
    /// </summary>
    private void ReadPaintTex(Texture2D tex)
    {
        // Sizes come from _PaintTex rather than tex; tex's pixels are then copied into _PaintTex,
        // so the two need the same pixel count. From Start, tex is _PaintTex itself.
        m_PaintTexWidth = _PaintTex.width;
        m_PaintTexHeight = _PaintTex.height;
        m_PaintPixels = new byte[m_PaintTexWidth * m_PaintTexHeight * 4];

        _PaintTex.SetPixels32(tex.GetPixels32());
        _PaintTex.Apply(false);

        // GetPixel needs a readable texture. Each Color result converts to Color32 bytes, and y
        // runs in the outer loop so the buffer rows follow texture rows from y = 0.
        Color32 pixel;
        int paintPixelIndex = 0;
        for (int y = 0; y < m_PaintTexHeight; ++y)
        {
            for (int x = 0; x < m_PaintTexWidth; ++x)
            {
                pixel = _PaintTex.GetPixel(x, y);
                m_PaintPixels[paintPixelIndex] = pixel.r;
                m_PaintPixels[paintPixelIndex + 1] = pixel.g;
                m_PaintPixels[paintPixelIndex + 2] = pixel.b;
                m_PaintPixels[paintPixelIndex + 3] = pixel.a;

                paintPixelIndex += 4;
            }
        }
    }

    /// <summary>
    /// 从擦除贴图中读取数据
    /// </summary>
    private void ReadWipeTex(Texture2D tex)
    {
        // Tiles the wipe texture over the canvas: x % tex.width repeats it, so a 64-pixel tile
        // covers a 512-pixel canvas 8 times. It needs the canvas size, which ReadPaintTex sets
        // first.
        m_WipePixels = new byte[m_PaintTexWidth * m_PaintTexHeight * 4];

        Color32 pixel;
        int paintPixelIndex = 0;
        for (int y = 0; y < m_PaintTexHeight; ++y)
        {
            for (int x = 0; x < m_PaintTexWidth; ++x)
            {
                pixel = tex.GetPixel(x % tex.width, y % tex.height);
                m_WipePixels[paintPixelIndex] = pixel.r;
                m_WipePixels[paintPixelIndex + 1] = pixel.g;
                m_WipePixels[paintPixelIndex + 2] = pixel.b;
                m_WipePixels[paintPixelIndex + 3] = pixel.a;

                paintPixelIndex += 4;
            }
        }
    }

    /// <summary>
    /// 从笔刷贴图中读取数据
    /// </summary>
    private void ReadBrushTex(Texture2D tex)
    {
        // The brush takes the texture's own size; float channels become bytes by × 255 with
        // truncation, and the halves round down (33 → 16).
        m_BrushWidth = tex.width;
        m_BrushHeight = tex.height;

        m_BrushPixels = new byte[m_BrushWidth * m_BrushHeight * 4];

        Color pixel;
        int brushPixelIndex = 0;
        for (int y = 0; y < m_BrushHeight; ++y)
        {
            for (int x = 0; x < m_BrushWidth; ++x)
            {
                pixel = tex.GetPixel(x, y);
                m_BrushPixels[brushPixelIndex] = (byte)(pixel.r * 255f);
                m_BrushPixels[brushPixelIndex + 1] = (byte)(pixel.g * 255f);
                m_BrushPixels[brushPixelIndex + 2] = (byte)(pixel.b * 255f);
                m_BrushPixels[brushPixelIndex + 3] = (byte)(pixel.a * 255f);

                brushPixelIndex += 4;
            }
        }

        m_BrushWidthHalf = (int)(m_BrushWidth * 0.5f);
        m_BrushHeightHalf = (int)(m_BrushHeight * 0.5f);
    }

    /// <summary>
    /// 给笔刷赋色
    /// </summary>
    private void ApplyColorToBrush(Color32 color)
    {
        // Overwrites RGB of every brush pixel and leaves alpha alone, so the brush keeps its shape
        // and opacity while its colour changes. Transparent pixels are recoloured too, but stamps
        // skip them.
        int brushPixelIndex = 0;
        for (int y = 0; y < m_BrushHeight; ++y)
        {
            for (int x = 0; x < m_BrushWidth; ++x)
            {
                m_BrushPixels[brushPixelIndex] = color.r;
                m_BrushPixels[brushPixelIndex + 1] = color.g;
                m_BrushPixels[brushPixelIndex + 2] = color.b;

                brushPixelIndex += 4;
            }
        }
    }

    private void ReadMultBrushTex(Texture2D[] texes)
    {
        // One buffer per texture, sized from that texture. Unlike ReadBrushTex, it sets no brush
        // halves, because ScatterPro centres each stamp on the transformed size.
        m_MultBrushPixels = new PixelsData[texes.Length];

        for (int i = 0; i < texes.Length; i++)
        {
            m_MultBrushPixels[i] = new PixelsData();
            m_MultBrushPixels[i].Width = texes[i].width;
            m_MultBrushPixels[i].Height = texes[i].height;
            m_MultBrushPixels[i].Pixels = new byte[m_MultBrushPixels[i].Width * m_MultBrushPixels[i].Height * 4];

            Color pixel;
            int brushPixelIndex = 0;

            for (int y = 0; y < m_MultBrushPixels[i].Height; ++y)
            {
                for (int x = 0; x < m_MultBrushPixels[i].Width; ++x)
                {
                    pixel = texes[i].GetPixel(x, y);
                    m_MultBrushPixels[i].Pixels[brushPixelIndex] = (byte)(pixel.r * 255f);
                    m_MultBrushPixels[i].Pixels[brushPixelIndex + 1] = (byte)(pixel.g * 255f);
                    m_MultBrushPixels[i].Pixels[brushPixelIndex + 2] = (byte)(pixel.b * 255f);
                    m_MultBrushPixels[i].Pixels[brushPixelIndex + 3] = (byte)(pixel.a * 255f);

                    brushPixelIndex += 4;
                }
            }
        }
    }

    /// <summary>
    /// Same recolouring as ApplyColorToBrush, but on a given buffer of data.Width × data.Height
    /// pixels.
    /// </summary>
    private void ApplyColor(PixelsData data, Color32 color)
    {

        int brushPixelIndex = 0;
        for (int y = 0; y < data.Height; ++y)
        {
            for (int x = 0; x < data.Width; ++x)
            {
                data.Pixels[brushPixelIndex] = color.r;
                data.Pixels[brushPixelIndex + 1] = color.g;
                data.Pixels[brushPixelIndex + 2] = color.b;

                brushPixelIndex += 4;
            }
        }
    }
    #endregion

    #region 创建画布
    /// <summary>
    /// 创建画布
    /// </summary>
    public void CreatePaint()
    {
        // Builds a new material from a named shader with the canvas bound to its _PaintTex
        // property, and puts it on this object's Renderer.
        Material material = new Material(Shader.Find("Norvalia/Area Paint"));
        material.SetTexture("_PaintTex", _PaintTex);
        GetComponent<Renderer>().sharedMaterial = material;

        Mesh mesh = new Mesh();
        GetComponent<MeshFilter>().sharedMesh = mesh;
        mesh.name = "Mesh Filter";
        // 0.01 world units per texel, centred on the origin: a 512×256 canvas gives a quad 5.12 ×
        // 2.56 units wide.
        float offsetX = 0.01f * _PaintTex.width / 2;
        float offsetY = 0.01f * _PaintTex.height / 2;
        mesh.vertices = new Vector3[]{
            new Vector3(-offsetX,-offsetY,0),
            new Vector3(-offsetX,offsetY,0),
            new Vector3(offsetX,offsetY,0),
            new Vector3(offsetX,-offsetY,0)
        };
        // Corner UVs run from 0 to 1, so a raycast's textureCoord maps straight onto canvas pixels
        // in ReadPaintTex's row order.
        mesh.uv = new Vector2[]{
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(1,0)
        };
        // Two triangles sharing the 0–2 diagonal; seen from the −z side they wind clockwise, which
        // Unity treats as the front face.
        mesh.triangles = new int[]{
          0,1,2,0,2,3
      };
        mesh.RecalculateNormals();
        // Fixed tangents for the flat quad, set after the normals are calculated.
        mesh.tangents = new Vector4[]{
        new Vector4(1,0,0,-1),
        new Vector4(1,0,0,-1),
        new Vector4(1,0,0,-1),
        new Vector4(1,0,0,-1) 
        };
        // RaycastHit.textureCoord is only filled in for MeshCollider hits, so the painting
        // raycasts need this collider to share the quad mesh.
        MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
        meshCollider.sharedMesh = mesh;
    }
    #endregion

    #region 图片变形相关
    /// <summary>
    /// 旋转图片像素
    /// </summary>
    private PixelsData RotatePixels(byte[] pixels, int width, int height, float angle)
    {
        // Corner positions of the source pixel centres relative to the image centre, rotated to
        // find the output's bounding box.
        Vector2 leftTop = new Vector2(-(width - 1f) / 2f, (height - 1f) / 2f);
        Vector2 rightTop = new Vector2((width - 1f) / 2f, (height - 1f) / 2f);
        Vector2 leftDown = new Vector2(-(width - 1f) / 2f, -(height - 1f) / 2f);
        Vector2 rightDown = new Vector2((width - 1f) / 2f, -(height - 1f) / 2f);

        Vector2 leftTopPos = new Vector2(Mathf.Cos(angle) * leftTop.x + Mathf.Sin(angle) * leftTop.y, -Mathf.Sin(angle) * leftTop.x + Mathf.Cos(angle) * leftTop.y);
        Vector2 rightTopPos = new Vector2(Mathf.Cos(angle) * rightTop.x + Mathf.Sin(angle) * rightTop.y, -Mathf.Sin(angle) * rightTop.x + Mathf.Cos(angle) * rightTop.y);
        Vector2 leftDownPos = new Vector2(Mathf.Cos(angle) * leftDown.x + Mathf.Sin(angle) * leftDown.y, -Mathf.Sin(angle) * leftDown.x + Mathf.Cos(angle) * leftDown.y);
        Vector2 rightDownPos = new Vector2(Mathf.Cos(angle) * rightDown.x + Mathf.Sin(angle) * rightDown.y, -Mathf.Sin(angle) * rightDown.x + Mathf.Cos(angle) * rightDown.y);

        // Output size is the larger diagonal extent of the rotated corners on each axis, rounded
        // up, so the rotated brush fits.
        int targetWidth = Mathf.CeilToInt(Mathf.Max(Mathf.Abs(rightDownPos.x - leftTopPos.x), Mathf.Abs(leftDownPos.x - rightTopPos.x)));
        int targetHeight = Mathf.CeilToInt(Mathf.Max(Mathf.Abs(rightDownPos.y - leftTopPos.y), Mathf.Abs(leftDownPos.y - rightTopPos.y)));


        // Offset so that source = R(angle)·(i, j) + (dx, dy) maps the output centre onto the
        // source centre. Each output pixel is filled by sampling backward into the source.
        float dx = -0.5f * targetWidth * Mathf.Cos(angle) - 0.5f * targetHeight * Mathf.Sin(angle) + 0.5f * width;
        float dy = 0.5f * targetWidth * Mathf.Sin(angle) - 0.5f * targetHeight * Mathf.Cos(angle) + 0.5f * height;

        byte[] targetPixels = new byte[targetWidth * targetHeight * 4];

        int targetIndex = 0;
        int tempX1, tempX2, tempY1, tempY2, index1, index2, index3, index4;
        Color32 color1, color2, color3, color4, color;
        float xRate = 0f;
        float yRate = 0f;
        Vector2 minPos = new Vector2(), maxPos = new Vector2(), downPos = new Vector2(), leftPos = new Vector2();
        float r1, r2, r3, r4, r5, r6;
        // Inverse mapping: each output pixel finds its source position and blends the four source
        // pixels around it.
        for (int j = 0; j < targetHeight; ++j)
        {
            for (int i = 0; i < targetWidth; ++i)
            {
                //目标坐标，并修正在正常范围内
                minPos.x = i * Mathf.Cos(angle) + j * Mathf.Sin(angle) + dx;
                minPos.y = -i * Mathf.Sin(angle) + j * Mathf.Cos(angle) + dy;
                // Output pixels whose source lies outside the image keep zero bytes and so come
                // out transparent.
                if (minPos.x < 0f || minPos.x >= width || minPos.y < 0f || minPos.y >= height)
                {
                    targetIndex += 4;
                    continue;
                }
                // Fractional position between source pixels. The four weights are the bilinear
                // areas: r5 for (floor x, floor y), r6 for (ceil x, floor y), r3 for (floor x,
                // ceil y) and r4 for (ceil x, ceil y); they sum to 1.
                xRate = minPos.x % 1f;
                yRate = minPos.y % 1f;
                r1 = 1f - xRate;
                r2 = 1f - yRate;
                r3 = r1 * yRate;
                r4 = xRate * yRate;
                r5 = r1 * r2;
                r6 = xRate * r2;
                // Floor and ceiling are clamped so the last row or column reads its own edge pixel
                // instead of running off the array.
                tempX1 = Mathf.Clamp(Mathf.FloorToInt(minPos.x), 0, width - 1);
                tempX2 = Mathf.Clamp(Mathf.CeilToInt(minPos.x), 0, width - 1);
                tempY1 = Mathf.Clamp(Mathf.FloorToInt(minPos.y), 0, height - 1);
                tempY2 = Mathf.Clamp(Mathf.CeilToInt(minPos.y), 0, height - 1);

                // The spare vectors are reused as the four neighbour coordinates: minPos and
                // maxPos on the upper row tempY2, downPos and leftPos on the lower row tempY1.
                minPos.x = tempX1;
                minPos.y = tempY2;
                maxPos.x = tempX2;
                maxPos.y = tempY2;
                downPos.x = tempX1;
                downPos.y = tempY1;
                leftPos.x = tempX2;
                leftPos.y = tempY1;

                //四个颜色
                index1 = (int)(width * minPos.y + minPos.x) * 4;
                index2 = (int)(width * maxPos.y + maxPos.x) * 4;
                index3 = (int)(width * downPos.y + downPos.x) * 4;
                index4 = (int)(width * leftPos.y + leftPos.x) * 4;
                // Reads the four neighbours as full RGBA, so alpha is blended too and rotated
                // edges get partial transparency.
                color1 = new Color32(pixels[index1], pixels[index1 + 1], pixels[index1 + 2], pixels[index1 + 3]);
                color2 = new Color32(pixels[index2], pixels[index2 + 1], pixels[index2 + 2], pixels[index2 + 3]);
                color3 = new Color32(pixels[index3], pixels[index3 + 1], pixels[index3 + 2], pixels[index3 + 3]);
                color4 = new Color32(pixels[index4], pixels[index4 + 1], pixels[index4 + 2], pixels[index4 + 3]);

                //四色混合
                color.r = (byte)(r3 * color1.r + r4 * color2.r + r5 * color3.r + r6 * color4.r);
                color.g = (byte)(r3 * color1.g + r4 * color2.g + r5 * color3.g + r6 * color4.g);
                color.b = (byte)(r3 * color1.b + r4 * color2.b + r5 * color3.b + r6 * color4.b);
                color.a = (byte)(r3 * color1.a + r4 * color2.a + r5 * color3.a + r6 * color4.a);

                //目标
                targetPixels[targetIndex] = color.r;
                targetPixels[targetIndex + 1] = color.g;
                targetPixels[targetIndex + 2] = color.b;
                targetPixels[targetIndex + 3] = color.a;

                targetIndex += 4;
            }
        }

        // A new buffer with its own size, leaving the input pixels unchanged.
        return new PixelsData(targetPixels, targetWidth, targetHeight);
    }

    /// <summary>
    /// 缩放图片像素
    /// </summary>
    private PixelsData ScalePixels(byte[] pixels, int width, int height, float rate)
    {
        // Nearest-neighbour scale with the size rounded up: width 10 at rate 0.5 gives 5 columns.
        int targetWidth = Mathf.CeilToInt(width * rate);
        int targetHeight = Mathf.CeilToInt(height * rate);

        byte[] targetPixels = new byte[targetWidth * targetHeight * 4];

        int targetIndex = 0;
        Vector2 sourcePos;
        int index;
        for (int j = 0; j < targetHeight; ++j)
        {
            for (int i = 0; i < targetWidth; ++i)
            {
                // Source column is ceil(i / rate), clamped. At rate 0.5 output column 2 reads
                // source 4; at rate 0.4 column 1 reads ceil(2.5) = 3.
                sourcePos.x = Mathf.Clamp(Mathf.CeilToInt(i / rate), 0, width - 1);
                sourcePos.y = Mathf.Clamp(Mathf.CeilToInt(j / rate), 0, height - 1);

                index = (int)(width * sourcePos.y + sourcePos.x) * 4;

                targetPixels[targetIndex] = pixels[index];
                targetPixels[targetIndex + 1] = pixels[index + 1];
                targetPixels[targetIndex + 2] = pixels[index + 2];
                targetPixels[targetIndex + 3] = pixels[index + 3];

                targetIndex += 4;
            }
        }
        return new PixelsData(targetPixels, targetWidth, targetHeight);
    }
    #endregion

    #region Public Method

    public Texture2D GetPaintTexture()
    {
        // Returns the live canvas texture, which UpdateTexture keeps rewriting while painting.
        return _PaintTex;
    }

    /// <summary>
    /// Swaps the canvas: the quad and material are rebuilt for the new texture's size before its
    /// pixels are read into a new buffer.
    /// </summary>
    public void SetPaintTexture(Texture2D tex)
    {
        this._PaintTex = tex;
        CreatePaint();
        ReadPaintTex(tex);
    }

    /// <summary>
    /// Sets the particle start colour and the main colour, then recolours the current brush RGB.
    /// </summary>
    public void SetColor(Color32 color)
    {
        m_ParticlePS.startColor = color;
        this._PaintColor = color;
        ApplyColorToBrush(_PaintColor);
    }

    /// <summary>
    /// Also stores the palette used by the scatter modes; the particle is only updated when one
    /// exists.
    /// </summary>
    public void SetColor(Color32 mainColor, Color32[] subColors)
    {
        if (m_ParticlePS)
        {
            m_ParticlePS.startColor = mainColor;
        }
        this._PaintColor = mainColor;
        m_CustomColors = subColors;
        ApplyColorToBrush(_PaintColor);
    }


    /// <summary>
    /// Replaces the stroke particle. A given prefab is spawned as a child, stopped, and its
    /// emission rate saved then zeroed so it emits only during strokes. With no prefab, a default
    /// is loaded for the current mode and passed back in.
    /// </summary>
    public void SetParticle(GameObject particlePrefab = null)
    {
        // After DestroyImmediate, Unity's bool check on m_ParticleGO is false, so if no new prefab
        // loads (Paster or None) the particle code elsewhere is skipped.
        DestroyImmediate(m_ParticleGO);
        if (particlePrefab != null)
        {
            m_ParticleGO = GameObject.Instantiate(particlePrefab);
            m_ParticleGO.transform.parent = transform;
            m_ParticlePS = m_ParticleGO.GetComponent<ParticleSystem>();
            m_ParticleTra = m_ParticleGO.transform;
            m_ParticlePS.Stop();
            m_ParticlePS.startColor = _PaintColor;
            m_ParticleStartRate = m_ParticlePS.emissionRate;
            m_ParticlePS.emissionRate = 0f;
        }
        else
        {
            GameObject go = null;
            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    // Scatter and ScatterPro share one default particle.
                    go = Resources.Load("Area Paint/PencilParticle") as GameObject;
                    break;
                case DrawMode.Brush:
                    go = Resources.Load("Area Paint/BrushParticle") as GameObject;
                    break;
                case DrawMode.Spray:
                    go = Resources.Load("Area Paint/SprayParticle") as GameObject;
                    break;
                case DrawMode.Scatter:
                    go = Resources.Load("Area Paint/ScatterParticle") as GameObject;
                    break;
                case DrawMode.ScatterPro:
                    go = Resources.Load("Area Paint/ScatterParticle") as GameObject;
                    break;
                case DrawMode.Wipe:
                    go = Resources.Load("Area Paint/WipeParticle") as GameObject;
                    break;
                default:
                    break;
            }
            if (go)
            {
                SetParticle(go);
            }
        }
    }

    public void SetAudio(AudioClip audioClip = null)
    {
        // The audio child and its AudioSource are made once and reused; later calls only change
        // the clip.
        if (!m_AudioGO)
        {
            m_AudioGO = new GameObject("Audio");
            m_AudioGO.transform.parent = transform;
            m_AudioSource = m_AudioGO.AddComponent<AudioSource>();
            m_AudioSource.playOnAwake = false;
        }
        // With no clip given, one is loaded for the mode; Spray, Scatter, ScatterPro and Wipe
        // share one sound. Paster and None leave the clip null.
        if (audioClip == null)
        {
            switch (_DrawMode)
            {
                case DrawMode.Pencil:
                    audioClip = Resources.Load("Area Paint/pencil") as AudioClip;
                    break;
                case DrawMode.Brush:
                    audioClip = Resources.Load("Area Paint/brush") as AudioClip;
                    break;
                case DrawMode.Spray:
                case DrawMode.Scatter:
                case DrawMode.ScatterPro:
                case DrawMode.Wipe:
                    audioClip = Resources.Load("Area Paint/spray") as AudioClip;
                    break;
                default:
                    break;
            }
        }

        m_AudioSource.clip = audioClip;
        // Looped so the sound keeps playing for as long as a stroke lasts.
        m_AudioSource.loop = true;
    }

    public void UsePencil(int brushSize = 5)
    {
        // The mode is set before calling the overload so the defaults in SetParticle and SetAudio
        // are chosen for Pencil.
        _DrawMode = DrawMode.Pencil;
        UsePencil(_PaintColor, brushSize);
    }

    public void UsePencil(Color32 color, int brushSize, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        // Mode comes first because SetParticle and SetAudio pick their defaults from it.
        _DrawMode = DrawMode.Pencil;
        _BrushSize = brushSize;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        int targetIndex = 0;

        // Builds a 2r × 2r disc of the given colour. Pixel (i, j) is filled when (i − r)² + (j −
        // r)² < r²: with r = 5 the buffer is 10×10 and (0, 5) is left out because 25 is not below
        // 25. Pixels outside the disc stay zero and transparent.
        int temp = m_BrushHeight = m_BrushWidth = 2 * brushSize;
        // Half size equals the radius, so the disc is centred on the hit point.
        m_BrushHeightHalf = m_BrushWidthHalf = brushSize;

        m_BrushPixels = new byte[temp * temp * 4];

        for (int j = 0; j < temp; ++j)
        {
            for (int i = 0; i < temp; ++i)
            {
                if ((i - brushSize) * (i - brushSize) + (j - brushSize) * (j - brushSize) < brushSize * brushSize)
                {
                    targetIndex = (temp * j + i) * 4;
                    m_BrushPixels[targetIndex] = color.r;
                    m_BrushPixels[targetIndex + 1] = color.g;
                    m_BrushPixels[targetIndex + 2] = color.b;
                    m_BrushPixels[targetIndex + 3] = color.a;
                }
            }
        }
        // The disc already has this colour; the call still updates the particle colour and the
        // stored main colour.
        SetColor(color);
    }

    public void UseBrush(Texture2D tex)
    {
        // Keeps the current main colour.
        UseBrush(tex, _PaintColor);
    }

    public void UseBrush(Texture2D tex, Color32 color, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Brush;
        // Brush mode always resets the line-fill spacing to 5, whatever the texture size.
        _BrushSize = 5;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        // The texture's alpha gives the shape, then SetColor replaces its RGB with the chosen
        // colour.
        ReadBrushTex(tex);
        SetColor(color);
    }

    public void UseSpray(Texture2D tex)
    {
        UseSpray(tex, _PaintColor);
    }

    /// <summary>
    /// Unlike the brush mode, _BrushSize is kept from the previous mode, so the gap threshold and
    /// line spacing carry over.
    /// </summary>
    public void UseSpray(Texture2D tex, Color32 color, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Spray;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadBrushTex(tex);
        SetColor(color);
    }


    /// <summary>
    /// Single-colour scatter with the current main colour; the random dimming in DrawScatterBrush
    /// applies.
    /// </summary>
    public void UseScatter(Texture2D tex, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Scatter;
        m_NeedMultBrushes = false;
        m_NeedCustomColors = false;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadBrushTex(tex);
        SetColor(_PaintColor);
    }

    /// <summary>
    /// Single-colour scatter with the given colour; turning off the palette means each dot is
    /// dimmed at random instead of recoloured.
    /// </summary>
    public void UseScatter(Texture2D tex, Color32 color, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Scatter;
        m_NeedMultBrushes = false;
        m_NeedCustomColors = false;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadBrushTex(tex);
        SetColor(color);
    }

    /// <summary>
    /// The palette is used only when it is non-null and non-empty. The brush is not recoloured
    /// here, so until the first dot picks a palette colour it keeps its texture colours; with no
    /// palette those colours are dimmed at random.
    /// </summary>
    public void UseScatter(Texture2D tex, Color32[] colors, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Scatter;
        m_NeedMultBrushes = false;
        m_NeedCustomColors = colors != null && colors.Length > 0;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        m_CustomColors = colors;
        ReadBrushTex(tex);
    }


    /// <summary>
    /// One brush texture and one colour: each stamp is a random rotation and scale of that brush in
    /// that colour.
    /// </summary>
    public void UseScatterPro(Texture2D tex, Color32 color, float rotateValue, float scaleValue, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.ScatterPro;
        m_NeedMultBrushes = false;
        m_NeedCustomColors = false;

        m_RotateValue = rotateValue;
        m_ScaleValue = scaleValue;
        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadBrushTex(tex);
        SetColor(color);
    }

    /// <summary>
    /// One brush texture with a palette; the palette flag is set without checking that colors has
    /// entries.
    /// </summary>
    public void UseScatterPro(Texture2D tex, Color32[] colors, float rotateValue = 1f, float scaleValue = 1f, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.ScatterPro;
        m_NeedMultBrushes = false;
        m_NeedCustomColors = true;

        m_RotateValue = rotateValue;
        m_ScaleValue = scaleValue;
        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadBrushTex(tex);
        SetColor(_PaintColor, colors);
    }


    /// <summary>
    /// Several brush textures with one colour; each stamp picks a random brush, then rotates and
    /// scales it.
    /// </summary>
    public void UseScatterPro(Texture2D[] texes, Color32 color, float rotateValue, float scaleValue, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.ScatterPro;
        m_NeedMultBrushes = true;
        m_NeedCustomColors = false;

        m_RotateValue = rotateValue;
        m_ScaleValue = scaleValue;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadMultBrushTex(texes);
        SetColor(color);
    }

    /// <summary>
    /// Several brush textures with a palette; both the multi-brush and palette flags are on.
    /// </summary>
    public void UseScatterPro(Texture2D[] texes, Color32[] colors, float rotateValue = 1f, float scaleValue = 1f, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.ScatterPro;
        m_NeedMultBrushes = true;
        m_NeedCustomColors = true;

        m_RotateValue = rotateValue;
        m_ScaleValue = scaleValue;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadMultBrushTex(texes);
        SetColor(_PaintColor, colors);
    }

    /// <summary>
    /// Leaves the particle, audio and colour as they are, so stamps use the texture's own RGB and
    /// alpha.
    /// </summary>
    public void UsePaster(Texture2D tex, bool autoPaster = true)
    {
        _DrawMode = DrawMode.Paster;

        this.m_AutoPaster = autoPaster;

        ReadBrushTex(tex);
    }

    /// <summary>
    /// The wipe brush's shape is a white disc of the given radius used only as a mask; the colour
    /// is the current _PaintColor and the texture's tiled alpha sets the strength.
    /// </summary>
    public void UseWipe(Texture2D tex, int brushSize = 20, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Wipe;

        _BrushSize = brushSize;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadWipeTex(tex);

        int targetIndex = 0;

        int temp = m_BrushHeight = m_BrushWidth = 2 * brushSize;
        m_BrushWidthHalf = m_BrushHeightHalf = brushSize;

        m_BrushPixels = new byte[temp * temp * 4];

        for (int j = 0; j < temp; ++j)
        {
            for (int i = 0; i < temp; ++i)
            {
                if ((i - brushSize) * (i - brushSize) + (j - brushSize) * (j - brushSize) < brushSize * brushSize)
                {
                    targetIndex = (temp * j + i) * 4;
                    m_BrushPixels[targetIndex] = 255;
                    m_BrushPixels[targetIndex + 1] = 255;
                    m_BrushPixels[targetIndex + 2] = 255;
                    m_BrushPixels[targetIndex + 3] = 255;
                }
            }
        }
    }

    public void UseWipe(Texture2D tex, int brushSize, Color32 color, GameObject particlePrefab = null, AudioClip audioClip = null)
    {
        _DrawMode = DrawMode.Wipe;

        // Sets the main colour directly, without SetColor, so the particle colour and brush RGB
        // are left as they were.
        _PaintColor = color;

        _BrushSize = brushSize;

        SetParticle(particlePrefab);
        SetAudio(audioClip);

        ReadWipeTex(tex);

        int targetIndex = 0;

        int temp = m_BrushHeight = m_BrushWidth = 2 * brushSize;
        m_BrushWidthHalf = m_BrushHeightHalf = brushSize;

        m_BrushPixels = new byte[temp * temp * 4];

        for (int j = 0; j < temp; ++j)
        {
            for (int i = 0; i < temp; ++i)
            {
                if ((i - brushSize) * (i - brushSize) + (j - brushSize) * (j - brushSize) < brushSize * brushSize)
                {
                    targetIndex = (temp * j + i) * 4;
                    m_BrushPixels[targetIndex] = 255;
                    m_BrushPixels[targetIndex + 1] = 255;
                    m_BrushPixels[targetIndex + 2] = 255;
                    m_BrushPixels[targetIndex + 3] = 255;
                }
            }
        }
    }

    /// <summary>
    /// Stamps the current brush at a world position. The point is projected to the screen and cast
    /// back from the main camera, so it lands on the first surface on the layer mask along that
    /// view ray. Only works in Paster mode.
    /// </summary>
    public void Paster(Vector3 pos, float delay = 0.0f)
    {
        if (_DrawMode != DrawMode.Paster)
            return;

        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(pos)), out m_Hit, Mathf.Infinity, _LayerMask))
            return;

        m_UVPos = m_Hit.textureCoord;
        m_UVPos.x *= m_PaintTexWidth;
        m_UVPos.y *= m_PaintTexHeight;

        DrawBrush((int)m_UVPos.x, (int)m_UVPos.y);
    }


    public void Pause()
    {
        // Stops new stamps through MousePaint and _CanPaint; particles or sound already running
        // are not stopped here.
        m_IsPause = true;
    }

    public void Resume()
    {
        // Painting starts again on the next held frame; m_LastUVPos still holds the last sample,
        // so the next frame may draw a line from that point.
        m_IsPause = false;
    }
    #endregion




}
