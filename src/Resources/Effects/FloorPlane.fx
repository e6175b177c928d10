// Blank placeholder for the FloorPlane effect: one technique with an empty pass, no shaders.
technique Main { pass P0 { } }
