/*
 * Runs a split-screen-sized XNA flight game in which one gamepad steers a model through a level,
 * fires projectiles and toggles between a chase camera and a free camera. Update reads input
 * through UpdateInput, which sets rotations, camera vectors, thrust and firing; it then applies
 * gravity, moves the model, resolves collisions against the level's triangle list through
 * DetectCollision and VertexInTriangle, and damps velocity. Draw renders only into the left
 * viewport through RenderScene, overlays the reticle and optional coordinates, then copies the
 * free-camera values into the active camera fields. The next UpdateInput call overwrites those
 * fields again while a pad is connected.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PolygonSoupLibrary;
using XNAExtras;
using Collision;

namespace WindowsGame1
{
  /// <summary>
  /// This is the main type for your game
  /// </summary>
  public class Game1 : Microsoft.Xna.Framework.Game
  {
    GraphicsDeviceManager graphics;
    ContentManager content;
    AudioEngine audioEngine;
    WaveBank waveBank;
    SoundBank soundBank;
    /// <summary>
    /// Live projectiles, newest first because firing inserts at index 0; Update removes expired
    /// ones and RenderScene draws each.
    /// </summary>
    List<projectile> ProjList = new List<projectile>();

    BitmapFont m_font;
    int show_con = 0;

    Model myModel;
    Model level;
    Model physics;
    Model projec;
    PolygonSoupLibrary.PolygonSoup levelSoup;
    Texture2D Reticle;
    SpriteBatch spriteBatch;
    Model level_alpha;
    Cue engineSound;

    int preferredWindowWidth = 1280;
    int preferredWindowHeight = 720;
    /// <summary>
    /// Advanced every Update alongside the list but never rendered or removed.
    /// </summary>
    projectile stuff = new projectile(Vector3.Zero, Vector3.Zero, 0, 0);

    Viewport p1View = new Viewport();
    Viewport p2View = new Viewport();

    Vector2 spritePosition = Vector2.Zero;
    Vector3 modelVelocity = Vector3.Zero;
    Vector3 modelPosition = Vector3.Zero;
    /// <summary>
    /// Free-camera position, moved only by the left trigger in UpdateInput; cameraPosition is the
    /// camera actually used for the view matrix.
    /// </summary>
    Vector3 camPos = new Vector3(0, 50, -5000);
    Vector3 camLook = Vector3.Zero;
    Vector3 camLook2 = Vector3.Zero;
    public Vector3 cameraPosition = new Vector3(0, 50, -5000);
    Vector3 LevelLight = Vector3.Zero;

    Effect daEffect;
    Texture diffuse;
    Texture specular;
    Texture normal_map;
    bool collided = false;
    bool hit = false;
    /// <summary>
    /// Counts input updates since the last shot; firing needs it above 20, so shots come at most
    /// once per 21 updates.
    /// </summary>
    long UpdatesSinceShot = 0;
    Vector3 modelDirection;
    float modelRotation = 0.0f;
    float modelRotationAlpha = 0.0f;
    float camRotation;
    float camRotationAlpha;
    float camRotation2 = 0;
    float camRotationAlpha2 = 0;
    float modelRotationGamma = 0.0f;
    float aspectRatio;
    float last_collision_distance;
    /// <summary>
    /// Averaged normal of the triangles hit in the last DetectCollision call; Update uses it as the
    /// push-out direction and reflection plane.
    /// </summary>
    Vector3 res;
    public Game1()
    {
      graphics = new GraphicsDeviceManager(this);
      content = new ContentManager(Services);

      graphics.PreferredBackBufferWidth  = preferredWindowWidth;
      graphics.PreferredBackBufferHeight = preferredWindowHeight;
    }
    protected override void Initialize()
    {
      m_font = new BitmapFont(content, "Content\\comic.xml");
      audioEngine = new AudioEngine("Content\\Sounds\\sounds.xgs");
      waveBank = new WaveBank(audioEngine, "Content\\Sounds\\Wave Bank.xwb");
      soundBank = new SoundBank(audioEngine, "Content\\Sounds\\Sound Bank.xsb");

      // Runs before the viewport setup because the graphics device and its default viewport must
      // exist to size the halves.
      base.Initialize();

      p1View.X = 0;
      p1View.Y = 0;
      // Each player viewport is half the back buffer wide: with 1280x720 this is 640x720, giving
      // aspectRatio 640/720 ≈ 0.889.
      p1View.Width = graphics.GraphicsDevice.Viewport.Width / 2;
      p1View.Height = graphics.GraphicsDevice.Viewport.Height;
      p1View.MinDepth = graphics.GraphicsDevice.Viewport.MinDepth;
      p1View.MaxDepth = graphics.GraphicsDevice.Viewport.MaxDepth;

      p2View.X = p1View.Width;
      p2View.Y = 0;
      p2View.Width = graphics.GraphicsDevice.Viewport.Width / 2;
      p2View.Height = graphics.GraphicsDevice.Viewport.Height;
      p2View.MinDepth = graphics.GraphicsDevice.Viewport.MinDepth;
      p2View.MaxDepth = graphics.GraphicsDevice.Viewport.MaxDepth;
      aspectRatio = (float)p1View.Width / p1View.Height;
      // Reticle sits 32 pixels up and left of the left viewport's centre: (320-32, 360-32) = (288,
      // 328).
      spritePosition.X = p1View.Width / 2 - 32;
      spritePosition.Y = p1View.Height / 2 - 32;
    }
    protected override void LoadContent()
    {
      LoadGraphicsContent(true);
    }
    protected void LoadGraphicsContent(bool loadAllContent)
    {
      m_font.Reset(graphics.GraphicsDevice);
      if (loadAllContent)
      {
        myModel = content.Load<Model>("Content\\Models\\p1_pencil");
        diffuse = content.Load<Texture>("Content\\banshee");
        specular = content.Load<Texture>("Content\\banshee_specs");
        normal_map = content.Load<Texture>("Content\\normals");

        daEffect = content.Load<Effect>("Content\\StandardFX");

        // Each mesh part gets its own clone of the shader so its parameters are set independently;
        // RenderScene later writes the per-frame matrices into these clones.
        foreach (ModelMesh meshclone in myModel.Meshes)
        {
          foreach (ModelMeshPart partclone in meshclone.MeshParts)
          {
            partclone.Effect = daEffect.Clone();
            partclone.Effect.Parameters["g_TopTexture"].SetValue(diffuse);
            partclone.Effect.Parameters["g_SpecularTexture"].SetValue(specular);
            partclone.Effect.Parameters["g_NormalTexture"].SetValue(normal_map);
            partclone.Effect.Parameters["g_UseParallax"].SetValue(false);
            partclone.Effect.Parameters["g_NormalEnable"].SetValue(true);
            partclone.Effect.Parameters["g_TopDiffuseEnable"].SetValue(true);
            partclone.Effect.Parameters["g_SpecularEnable"].SetValue(true);
            partclone.Effect.Parameters["k_a"].SetValue(new Vector4(.6f, .6f, .6f, 1));
          }
        }

        level = content.Load<Model>("Content\\Models\\level");
        levelSoup = content.Load<PolygonSoupLibrary.PolygonSoup>("Content\\Soups\\level");

        physics = content.Load<Model>("Content\\Models\\physics");
        Reticle = content.Load<Texture2D>("Content\\Sprites\\banshee");

        level_alpha = content.Load<Model>("Content\\Models\\level_alpha");
        projec = content.Load<Model>("Content\\Models\\proje");
        spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

        // The model starts 1000 units above the origin, the same height the A button resets it to.
        modelPosition.Y = 1000;

      }
    }
    protected override void UnloadContent()
    {
      UnloadGraphicsContent(true);
    }
    protected void UnloadGraphicsContent(bool unloadAllContent)
    {
      if (unloadAllContent)
      {
        // The per-part effect clones and the sprite batch are not the content manager's to unload.
        foreach (ModelMesh mesh in myModel.Meshes)
          foreach (Effect effect in mesh.Effects)
            effect.Dispose();
        spriteBatch.Dispose();
        content.Unload();
      }
    }

    /// <summary>
    /// Reinterprets raw bytes as an array of T by uploading them into a GPU vertex buffer and
    /// reading them back as T. The result holds data.Length / vertexSize elements, rounding down,
    /// while the buffer's vertex count rounds up: 100 bytes with vertexSize 12 give an 8-element
    /// array and a 9-vertex buffer.
    /// </summary>
    public static T[] Convert<T>(byte[] data, int vertexSize, GraphicsDevice device)
        where T : struct
    {

        T[] result = new T[data.Length / vertexSize];

        using (VertexBuffer buffer = new VertexBuffer(device, new VertexDeclaration(vertexSize, new VertexElement(0, VertexElementFormat.Single, VertexElementUsage.Position, 0)), (data.Length + vertexSize - 1) / vertexSize, BufferUsage.None))
        {
            buffer.SetData<byte>(data);
            buffer.GetData<T>(result);
        }

        return result;

    }

    protected override void Update(GameTime gameTime)
    {

      if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
          this.Exit();

      UpdateInput(gameTime);
      if (engineSound == null)
      {
        engineSound = soundBank.GetCue("engine_loop");
        engineSound.Play();
      }

      // Expired projectiles are removed one per frame: after a Remove the loop breaks at once,
      // because continuing to enumerate a modified List throws. Projectiles after the removed one
      // skip their Update that frame.
      if (ProjList.Count != 0)
      {
        foreach (projectile item in ProjList)
        {
          // Life grows by 0.1 per call, so a projectile passes 100 after about a thousand updates.
          if (item.Update() > 100)
          {
            ProjList.Remove(item); break;
          }
        }
      }
      stuff.Update();
      GamePadState State = GamePad.GetState(PlayerIndex.One);
      // Gravity of 4 per update, cancelled in proportion to the right trigger: released gives -4,
      // half pulled -2, fully pulled 0.
      modelVelocity.Y -= 4 * (1-State.Triggers.Right);
      modelPosition += modelVelocity;

      // The model is moved first and corrected afterwards, so the collision test sees the new
      // position.
      if (DetectCollision(myModel))
      {
        // Pushes the model out along the averaged normal by the L1 length of its velocity;
        // velocity (3, -4, 0) pushes 7 units.
        modelPosition += res * (Math.Abs(modelVelocity.X) + Math.Abs(modelVelocity.Y) + Math.Abs(modelVelocity.Z));
        modelVelocity = Vector3.Reflect(modelVelocity, res);
        // The crash cue uses the reflected velocity's L1 length, compared against 200.
        if (Math.Abs(modelVelocity.X) + Math.Abs(modelVelocity.Y) + Math.Abs(modelVelocity.Z) > 200)
        {
          soundBank.PlayCue("crash");
        }
      }
      // 2% damping each update, applied after gravity, thrust and collision.
      modelVelocity *= 0.98f;
       
      audioEngine.Update();
      base.Update(gameTime);
    }

    public projectile CreateProjectile(Vector3 position, Vector3 velocity)
    {
      projectile Projectile = new projectile(position, velocity, modelRotation, modelRotationAlpha);
      return Projectile;
    }
    /// <summary>
    /// Euclidean distance; because each axis difference is squared and summed, the parameter order
    /// Ax, Az, Ay gives the same result as x, y, z.
    /// </summary>
    public double GetDistance(float Ax, float Az, float Ay, float Bx, float Bz, float By)
    {
      double x = Ax - Bx;
      double y = Ay - By;
      double z = Az - Bz;
      double answer = Math.Sqrt(x * x + y * y + z * z);
      return answer;
    }
    public double GetDistance(Vector3 A, Vector3 B)
    {
      double x = A.X - B.X;
      double y = A.Y - B.Y;
      double z = A.Z - B.Z;
      double answer = Math.Sqrt(x * x + y * y + z * z);
      return answer;
    }
    /// <summary>
    /// Does nothing unless player one's pad is connected, so the camera fields then keep the
    /// free-camera values Draw left in them.
    /// </summary>
    protected void UpdateInput(GameTime gameTime)
    {
      GamePadState State = GamePad.GetState(PlayerIndex.One);
      
      if (State.IsConnected)
      {
        // Left stick steers yaw and pitch by 0.07 radians per update at full deflection; the right
        // stick turns the free camera by 0.1.
        modelRotation += -State.ThumbSticks.Left.X * 0.07f;
        modelRotationAlpha += -State.ThumbSticks.Left.Y * 0.07f;
        camRotation2 += -State.ThumbSticks.Right.X * 0.1f;
        camRotationAlpha2 += -State.ThumbSticks.Right.Y * -0.1f;
        camRotation = modelRotation;
        camRotationAlpha = modelRotationAlpha;
        Vector3 a = Vector3.Zero;
        Vector3 b = Vector3.Zero;

        

        // Spherical direction from yaw and pitch: yaw 0, pitch 0 gives (0, 0, -1), and pitch π/2
        // gives straight up.
        a.X = -(float)Math.Sin(camRotation) * (float)Math.Cos(camRotationAlpha);
        a.Z = -(float)Math.Cos(camRotation) * (float)Math.Cos(camRotationAlpha);
        a.Y = (float)Math.Sin(camRotationAlpha);

        b.X = -(float)Math.Sin(camRotation2) * (float)Math.Cos(camRotationAlpha2);
        b.Z = -(float)Math.Cos(camRotation2) * (float)Math.Cos(camRotationAlpha2);
        b.Y = (float)Math.Sin(camRotationAlpha2);

        // Chase camera sits 10000 units behind the model along its facing and is raised 2000,
        // looking at a point 2000 above the model.
        this.cameraPosition = this.modelPosition - a * 10000f;
        this.cameraPosition.Y += 2000;
        camLook = modelPosition;
        camLook.Y += 2000;
        camLook2 = camPos + b * 5000;
        // The free camera flies along its own look direction, up to about 100 units per update
        // with the left trigger fully pulled.
        this.camPos += 100 * (b * State.Triggers.Left*.9999f);
        



        // Create a vector pointing the direction the model is facing.
        Vector3 Direction = Vector3.Zero;
        Direction.X = -(float)Math.Sin(modelRotation) * (float)Math.Cos(modelRotationAlpha);
        Direction.Z = -(float)Math.Cos(modelRotation) * (float)Math.Cos(modelRotationAlpha);
        Direction.Y = (float)Math.Sin(modelRotationAlpha);
        modelDirection = Direction;

        UpdatesSinceShot += 1;

        modelRotationGamma = -State.ThumbSticks.Left.X * 0.6f;
       
        // Projectiles take the unit facing vector as velocity, so they fly along the model's
        // heading regardless of its current speed.
        if ((State.Buttons.RightShoulder == ButtonState.Pressed) && UpdatesSinceShot > 20)
        {
          soundBank.PlayCue("fire");
          ProjList.Insert(0, new projectile(modelPosition, Direction, modelRotation, modelRotationAlpha));
          UpdatesSinceShot = 0;
        }
        // Thrust is scaled by the right trigger: up to 10 units per update added along the
        // heading, after the shot used the unscaled Direction.
        Direction *= State.Triggers.Right*10;
        modelVelocity += Direction;

        
        if (State.Buttons.X == ButtonState.Pressed) modelPosition = cameraPosition;
        if (State.Buttons.A == ButtonState.Pressed) { modelPosition = Vector3.Zero; modelPosition.Y = 1000; modelVelocity = Vector3.Zero; modelRotation = 0; modelRotationAlpha = 0; }
        // Once set, show_con stays 1; no shown code resets it, so the coordinate readout and
        // physics mesh stay on.
        if (State.Buttons.B == ButtonState.Pressed) show_con = 1;
        // Holding the left shoulder swaps the view to the free camera for this frame.
        if (State.Buttons.LeftShoulder == ButtonState.Pressed) {
          camLook = camLook2;
          camRotation = camRotation2;
          camRotationAlpha = camRotationAlpha2;
          this.cameraPosition = this.camPos;
        }
        
      }
    }
    public string VerToString(Vector3 Vert)
    {
      string ans = Vert.X.ToString() + "," + Vert.Y.ToString() + "," + Vert.Z.ToString();
      return ans;

    }

    /// <summary>
    /// Despite the point-style parameters, this tests a sphere of the given radius against the
    /// triangle; the squared distance found is kept in last_collision_distance.
    /// </summary>
    public bool VertexInTriangle(Vector3 vtxPoint, Vector3 vtx0, Vector3 vtx1, Vector3 vtx2, float radius, Vector3 normal)
    {
      PolygonSoupLibrary.PolygonSoup.Triangle Tri = new PolygonSoupLibrary.PolygonSoup.Triangle(vtx0, vtx1, vtx2, normal);
      CollisionTriangle colT = new CollisionTriangle(Tri);
      CollisionResult result = CollisionResult.CreateNoHit();
      colT.TestSphereCollision(ref vtxPoint, radius, ref result);
      last_collision_distance = result.distanceSqr;
      return result.hasHit;

    }
    /// <summary>
    /// Tests each mesh's bounding sphere, moved by modelPosition but not rotated, against every
    /// level triangle, so cost is meshes × triangles per update.
    /// </summary>
    public bool DetectCollision(Model model)
    {
      hit = false;
      res = Vector3.Zero;
      float ratio = 0;

      foreach (ModelMesh mesh in model.Meshes)
      {
        foreach (PolygonSoupLibrary.PolygonSoup.Triangle tri in levelSoup.triangles)
        {
          bool vertex = VertexInTriangle(mesh.BoundingSphere.Center + modelPosition, tri.a, tri.b, tri.c, mesh.BoundingSphere.Radius, tri.normal);

          if (vertex)
          {
            ratio += 1;
            res.X += tri.normal.X;
            res.Y += tri.normal.Y;
            res.Z += tri.normal.Z;
            hit = true;
          }
        }
      }

      // Averages the hit normals without normalising: hits on (0,1,0) and (1,0,0) give (0.5, 0.5,
      // 0). With no hits ratio is zero and the division gives NaN components, but Update reads res
      // only when this returns true.
      res = Vector3.Divide(res, ratio);
      return hit;
    }

    protected override void Draw(GameTime gameTime)
    {
      string Cords;

      graphics.GraphicsDevice.Viewport = p1View;
      Set3d();
      RenderScene(gameTime);

      spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
      spriteBatch.Draw(Reticle, spritePosition, Color.White);
      if (show_con == 1)
      {
        Cords = VerToString(modelPosition);
        m_font.Alignment = BitmapFont.TextAlignment.Left;
        m_font.TextBox(new Rectangle(0, 0, 200, 80), Color.Black, Cords);
      }
      spriteBatch.End();

      // Leaves the free-camera values in the camera fields after drawing; UpdateInput replaces
      // them with chase-camera values on the next update when a pad is connected.
      camLook = camLook2;
      camRotation = camRotation2;
      camRotationAlpha = camRotationAlpha2;
      this.cameraPosition = this.camPos;
    }

    public void Set3d()
    {
      graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
      graphics.GraphicsDevice.BlendState = BlendState.Opaque;
      for (int i = 0; i < 16; ++i )
      {
        graphics.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
      }
      
    }
    public void RenderScene(GameTime gameTime)
    {

      graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
      Set3d();


      Matrix[] modelTransforms = new Matrix[myModel.Bones.Count];
      myModel.CopyAbsoluteBoneTransformsTo(modelTransforms);

      // Order matters: root bone, then roll about Z, pitch about X, yaw about Y, then translation,
      // so the model banks in its own frame before being turned and placed.
      Matrix modelWorld = modelTransforms[0] * Matrix.CreateRotationZ(modelRotationGamma)* Matrix.CreateRotationX(modelRotationAlpha) * Matrix.CreateRotationY(modelRotation) * Matrix.CreateTranslation(this.modelPosition);
      Matrix camView = Matrix.CreateLookAt(this.cameraPosition, camLook, Vector3.Up);
      // 45° field of view with near plane 1 and far plane 1000000, matching the projection each
      // projectile builds in its Render.
      Matrix camProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, 1.0f, 1000000.0f);
      Set3d();
      if (ProjList != null)
      {
        foreach (projectile laser in ProjList)
        {
        laser.Render(projec, cameraPosition, camLook, aspectRatio);
        
        }
      }
      
      if (show_con == 1)
      {
        Matrix[] transforms = new Matrix[physics.Bones.Count];
        physics.CopyAbsoluteBoneTransformsTo(transforms);

        // Draw the model. A model can have multiple meshes, so loop.
        int i = 0;
        foreach (ModelMesh mesh in physics.Meshes)
        {
          i++;
          // This is where the mesh orientation is set, as well as our camera and projection.
          foreach (BasicEffect effect in mesh.Effects)
          {
            effect.EnableDefaultLighting();
            // The collision mesh uses the model's pitch, yaw and position but not its roll, so it
            // shows the shape the collision test works with.
            effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationX(modelRotationAlpha) * Matrix.CreateRotationY(modelRotation) * Matrix.CreateTranslation(modelPosition);
            effect.View = camView;
            effect.Projection = camProjection;
          }
          // Draw the mesh, using the effects set above.
          mesh.Draw();
        }
      }

      Matrix[] level_transforms = new Matrix[level.Bones.Count];
      level.CopyAbsoluteBoneTransformsTo(level_transforms);

      foreach (ModelMesh mesh in level.Meshes)
      {
        // This is where the mesh orientation is set, as well as our camera and projection.
        foreach (BasicEffect effect in mesh.Effects)
        {
          effect.EnableDefaultLighting();
          effect.World = level_transforms[mesh.ParentBone.Index];
          effect.View = camView;
          effect.Projection = camProjection;
        }
        // Draw the mesh, using the effects set above.
        mesh.Draw();
      }
      foreach (ModelMesh mesh in myModel.Meshes)
      {
        foreach (Effect currentEffect in mesh.Effects)
        {
          // The cloned shader needs its inverse world and view matrices each frame; LevelLight is
          // never changed, so the light stays at the origin.
          currentEffect.CurrentTechnique = currentEffect.Techniques["Default"];
          
          Vector4 lightPos = new Vector4(LevelLight, 1.0f);
          currentEffect.Parameters["g_LightPos"].SetValue(lightPos);

          currentEffect.Parameters["WorldI"].SetValue(Matrix.Invert(modelWorld));
          currentEffect.Parameters["ViewI"].SetValue(Matrix.Invert(camView));
          currentEffect.Parameters["WorldViewProj"].SetValue(modelWorld * camView * camProjection);

        }
        mesh.Draw();
      }
    }

 /// <summary>
 /// One projectile's position, heading and age; Game1 advances it with Update and draws it with
 /// Render using the active camera.
 /// </summary>
 public class projectile
{

 float rotation = 0;
 float rotationAlpha = 0;
 Vector3 position = Vector3.Zero;
 Vector3 velocity = Vector3.Zero;
 float life;
 Matrix[] transforms;


 public float Update()
 {
   // Velocity is the unit heading from UpdateInput, so each update moves the projectile 4000
   // units.
   position += velocity * 4000;
   life += 0.1f;
   return life;
 }
   public projectile(Vector3 position, Vector3 velocity, float rotation, float rotationAlpha)
  {
    this.position = position;
    this.velocity = velocity;
    this.rotation = rotation;
    this.rotationAlpha = rotationAlpha;
    this.life = 0;
  }
  /// <summary>
  /// Resets an existing projectile to the same state the constructor gives, with life back to zero.
  /// </summary>
  public void Create (Vector3 position, Vector3 velocity, float rotation, float rotationAlpha)
    {
      this.position = position;
      this.velocity = velocity;
      this.rotation = rotation;
      this.rotationAlpha = rotationAlpha;
      this.life = 0;
    }
    public void Render(Model projec, Vector3 cameraPosition, Vector3 camLook, float aspectRatio)
    {
      // Rebuilds the bone transform array on every call, then draws the shared projectile model at
      // this projectile's orientation and position.
      transforms = new Matrix[projec.Bones.Count];
      projec.CopyAbsoluteBoneTransformsTo(transforms);

      foreach (ModelMesh mesh in projec.Meshes)
      {
        foreach (BasicEffect effect in mesh.Effects)
        {
          effect.EnableDefaultLighting();
          effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationX(rotationAlpha) * Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(position);
          effect.View = Matrix.CreateLookAt(cameraPosition, camLook, Vector3.Up);
          effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, 1.0f, 1000000.0f);
        }
        mesh.Draw();
      }
    }

    }

  }
}
