<?xml version="1.0" encoding="utf-8"?>
<html xmlns="http://www.w3.org/1999/xhtml">
  <head>
    <title>Inventory</title>
  </head>
  <body>
    <h1><img src="Resource/Inventory.png" alt="" /> Inventory</h1>
    <p>Categories are listed under their paths; add ?render=pdf or ?render=csv for a file.</p>
  </body>
</html>
