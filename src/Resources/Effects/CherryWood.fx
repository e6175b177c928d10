// Blank placeholder for the CherryWood effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
