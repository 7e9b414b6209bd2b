// The craft's effect: a textured surface lit by an ambient term and one point light.

texture g_TopTexture;
texture g_SpecularTexture;
texture g_NormalTexture;

bool g_UseParallax;
bool g_NormalEnable;
bool g_TopDiffuseEnable;
bool g_SpecularEnable;

float4 k_a;
float4 g_LightPos;

float4x4 WorldI;
float4x4 ViewI;
float4x4 WorldViewProj;

sampler2D TopSampler = sampler_state
{
  Texture = <g_TopTexture>;
  AddressU = Wrap;
  AddressV = Wrap;
};

struct VertexOutput
{
  float4 Position : POSITION0;
  float2 TexCoord : TEXCOORD0;
  float3 Normal : TEXCOORD1;
  float3 ToLight : TEXCOORD2;
};

VertexOutput MainVS(float4 position : POSITION0, float3 normal : NORMAL0, float2 texCoord : TEXCOORD0)
{
  VertexOutput output;
  output.Position = mul(position, WorldViewProj);
  output.TexCoord = texCoord;
  output.Normal = normal;
  // WorldI takes the light into object space, where the normal is.
  output.ToLight = mul(g_LightPos, WorldI).xyz - position.xyz;
  return output;
}

float4 MainPS(VertexOutput input) : COLOR0
{
  float4 color = g_TopDiffuseEnable ? tex2D(TopSampler, input.TexCoord) : float4(1, 1, 1, 1);
  float diffuse = saturate(dot(normalize(input.Normal), normalize(input.ToLight)));
  return color * saturate(k_a + diffuse);
}

technique Default
{
  pass P0
  {
    VertexShader = compile vs_2_0 MainVS();
    PixelShader = compile ps_2_0 MainPS();
  }
}
