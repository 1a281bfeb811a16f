#!/bin/bash
# Stand-in for the GalmeNex installer that data.dat names: says that it ran.
echo "GalmeNex installer stand-in ran."
