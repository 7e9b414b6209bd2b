// Stand-in for the effect compiler. MonoGame's EffectProcessor needs Wine to compile HLSL on
// Linux, and Wine cannot be had here. This processor reads the parameter, technique and pass
// declarations of the .fx it is given and writes an MGFX effect (OpenGL profile) with exactly
// those, whose every pass runs one plain GLSL program of its own: position by WorldViewProj,
// colour from the first texture times the ambient term k_a. The HLSL bodies are not compiled.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace StandardFXProcessor
{
  [ContentProcessor(DisplayName = "StandardFX stand-in (no HLSL compile)")]
  public class StandardFXProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
  {
    const string VertexShader =
      "uniform vec4 vs_uniforms_vec4[4];\n" +
      "attribute vec4 vs_v0;\n" +
      "attribute vec4 vs_v1;\n" +
      "varying vec4 vTexCoord0;\n" +
      "void main() {\n" +
      "  gl_Position = vec4(dot(vs_v0, vs_uniforms_vec4[0]), dot(vs_v0, vs_uniforms_vec4[1]),\n" +
      "    dot(vs_v0, vs_uniforms_vec4[2]), dot(vs_v0, vs_uniforms_vec4[3]));\n" +
      "  gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n" +
      "  vTexCoord0 = vs_v1;\n" +
      "}\n";

    const string PixelShader =
      "uniform vec4 ps_uniforms_vec4[1];\n" +
      "uniform sampler2D ps_s0;\n" +
      "varying vec4 vTexCoord0;\n" +
      "void main() {\n" +
      "  gl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * ps_uniforms_vec4[0];\n" +
      "}\n";

    // HLSL type: parameter class, parameter type, rows, columns (MonoGame's enum values).
    static readonly Dictionary<string, byte[]> Types = new Dictionary<string, byte[]>
    {
      { "bool", new byte[] { 0, 1, 1, 1 } },
      { "int", new byte[] { 0, 2, 1, 1 } },
      { "float", new byte[] { 0, 3, 1, 1 } },
      { "float2", new byte[] { 1, 3, 1, 2 } },
      { "float3", new byte[] { 1, 3, 1, 3 } },
      { "float4", new byte[] { 1, 3, 1, 4 } },
      { "float4x4", new byte[] { 2, 3, 4, 4 } },
      { "texture", new byte[] { 3, 5, 0, 0 } },
      { "texture2D", new byte[] { 3, 6, 0, 0 } },
    };

    public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
    {
      string code = Regex.Replace(input.EffectCode, @"//[^\n]*|/\*.*?\*/", "", RegexOptions.Singleline);

      List<string> names = new List<string>();
      List<byte[]> types = new List<byte[]>();
      foreach (Match m in Regex.Matches(code, @"^\s*(?:uniform\s+)?(\w+)\s+(\w+)\s*(?::\s*\w+\s*)?(?:=[^;{]*)?;", RegexOptions.Multiline))
      {
        if (Types.ContainsKey(m.Groups[1].Value))
        {
          types.Add(Types[m.Groups[1].Value]);
          names.Add(m.Groups[2].Value);
        }
      }

      // Each pass belongs to the technique declared last before it.
      List<string> techniques = new List<string>();
      List<List<string>> passes = new List<List<string>>();
      foreach (Match m in Regex.Matches(code, @"\b(technique|pass)\s+(\w+)"))
      {
        if (m.Groups[1].Value == "technique")
        {
          techniques.Add(m.Groups[2].Value);
          passes.Add(new List<string>());
        }
        else
          passes[passes.Count - 1].Add(m.Groups[2].Value);
      }

      int texture = types.FindIndex(t => t[0] == 3);

      MemoryStream stream = new MemoryStream();
      BinaryWriter w = new BinaryWriter(stream);

      // Constant buffers: the matrix for the vertex stage, the ambient term for the pixel stage.
      w.Write(2);
      WriteConstantBuffer(w, "vs_uniforms_vec4", 64, names.IndexOf("WorldViewProj"));
      WriteConstantBuffer(w, "ps_uniforms_vec4", 16, names.IndexOf("k_a"));

      w.Write(2);
      WriteShader(w, true, VertexShader, 0, -1);
      WriteShader(w, false, PixelShader, 1, texture);

      w.Write(names.Count);
      for (int i = 0; i < names.Count; i++)
      {
        byte[] t = types[i];
        w.Write(t[0]);
        w.Write(t[1]);
        w.Write(names[i]);
        w.Write("");        // semantic
        w.Write(0);         // annotations
        w.Write(t[2]);
        w.Write(t[3]);
        w.Write(0);         // array elements
        w.Write(0);         // struct members
        if (t[0] != 3)
        {
          for (int j = 0; j < t[2] * t[3]; j++)
            w.Write(0.0f);
        }
      }

      w.Write(techniques.Count);
      for (int i = 0; i < techniques.Count; i++)
      {
        w.Write(techniques[i]);
        w.Write(0);
        w.Write(passes[i].Count);
        foreach (string pass in passes[i])
        {
          w.Write(pass);
          w.Write(0);
          w.Write(0);         // vertex shader
          w.Write(1);         // pixel shader
          w.Write(false);     // no blend, depth or rasterizer state
          w.Write(false);
          w.Write(false);
        }
      }
      w.Write(Signature);

      byte[] body = stream.ToArray();
      MemoryStream effect = new MemoryStream();
      BinaryWriter header = new BinaryWriter(effect);
      header.Write(Signature);
      header.Write((byte)10);     // MGFX version
      header.Write((byte)0);      // OpenGL profile
      header.Write(System.BitConverter.ToInt32(System.Security.Cryptography.MD5.HashData(body), 0));
      header.Write(body);
      return new CompiledEffectContent(effect.ToArray());
    }

    const int Signature = 0x5846474D;    // "MGFX"

    static void WriteConstantBuffer(BinaryWriter w, string name, short size, int parameter)
    {
      w.Write(name);
      w.Write(size);
      w.Write(1);
      w.Write(parameter);
      w.Write((ushort)0);
    }

    static void WriteShader(BinaryWriter w, bool vertex, string glsl, byte constantBuffer, int texture)
    {
      w.Write(vertex);
      byte[] code = Encoding.ASCII.GetBytes(glsl);
      w.Write(code.Length);
      w.Write(code);
      if (texture < 0)
        w.Write((byte)0);
      else
      {
        w.Write((byte)1);
        w.Write((byte)0);     // 2D sampler
        w.Write((byte)0);     // texture slot
        w.Write((byte)0);     // sampler slot
        w.Write(false);       // no sampler state
        w.Write("ps_s0");
        w.Write((byte)texture);
      }
      w.Write((byte)1);
      w.Write(constantBuffer);
      if (vertex)
      {
        w.Write((byte)2);
        WriteAttribute(w, "vs_v0", 0, 0);     // position
        WriteAttribute(w, "vs_v1", 2, 1);     // texture coordinate
      }
      else
        w.Write((byte)0);
    }

    static void WriteAttribute(BinaryWriter w, string name, byte usage, short location)
    {
      w.Write(name);
      w.Write(usage);
      w.Write((byte)0);
      w.Write(location);
    }
  }
}
